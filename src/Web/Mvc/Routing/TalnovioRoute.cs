/*
 * A route that matches a URL only when it belongs to a known page. After the base pattern matches,
 * it looks the path up among PageUtility's pages for the current domain and, on a hit, points the
 * request at the Page controller's Entry action with the page id. Returning null lets the route
 * table fall through to later routes. The extension methods register it the way MapRoute does.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Utilities;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    public class TalnovioRoute : Route
    {
        #region Constructors

        public TalnovioRoute(string url, IRouteHandler routeHandler) : base(url, routeHandler)
        {
        }

        #endregion Constructors

        #region Methods

        public override RouteData GetRouteData(HttpContextBase httpContext)
        {
            if (httpContext == null) return null;

            PageViewModel page = null;
            var pages = PageUtility.GetAllPages();

            var matchRouteData = base.GetRouteData(httpContext);

            if (matchRouteData == null) return null;

            // The root path "/" picks the page whose RouteValue equals the domain; any other path
            // compares FullPath case-insensitively with the domain plus the path, so domain
            // "example.com" and "/News" look for "example.com/news". The domain always comes from
            // HttpContext.Current, even for synthetic contexts.
            page = httpContext.Request.Url.AbsolutePath == "/" ? pages.FirstOrDefault(x => x.RouteValue == RouteUtility.CurrentDomainName) : pages.FirstOrDefault(x => x.FullPath.ToLower() == (RouteUtility.CurrentDomainName + httpContext.Request.Url.AbsolutePath).ToLower());

            if (page == null) return null;

            return FillRequest(matchRouteData, page.Id);
        }

        private RouteData FillRequest(RouteData routeData, int pageId)
        {
            routeData.Values["controller"] = "Page";
            routeData.Values["action"] = "Entry";

            routeData.DataTokens.Add("PageId", pageId);

            // Replaces the MvcRouteHandler given at registration with one that creates controllers
            // through UIControllerFactory.
            routeData.RouteHandler = new MvcRouteHandler(new UIControllerFactory());

            return routeData;
        }

        #endregion Methods
    }

    public static class TalnovioRouteExtension
    {
        #region Methods

        public static Route MapTalnovioRoute(this RouteCollection routes, string name, string url, object defaults, string[] namespaces)
        {
            return MapTalnovioRoute(routes, name, url, defaults, null, namespaces);
        }

        /// <summary>
        /// Like MapRoute but creates an TalnovioRoute; null constraints give an empty dictionary,
        /// and namespaces are stored only when non-empty.
        /// </summary>
        public static Route MapTalnovioRoute(this RouteCollection routes, string name, string url, object defaults, object constraints, string[] namespaces)
        {
            if (routes == null)
            {
                throw new System.ArgumentNullException("routes");
            }
            if (url == null)
            {
                throw new System.ArgumentNullException("url");
            }

            TalnovioRoute route = new TalnovioRoute(url, new MvcRouteHandler())
            {
                Defaults = new RouteValueDictionary(defaults),
                Constraints = new RouteValueDictionary(constraints),
                DataTokens = new RouteValueDictionary()
            };
            if (namespaces != null && namespaces.Length > 0)
            {
                route.DataTokens["Namespaces"] = namespaces;
            }

            // RouteCollection.Add with a name throws if that name is already registered.
            routes.Add(name, route);

            return route;
        }

        #endregion Methods
    }
}
