/*
 * Builds the MVC and Web API route table from the site's active pages at application start.
 * RegisterAllPages first loads the pages and languages into the ASP.NET cache, then DefaultRouting
 * reads the pages back and registers routes in a fixed order: one route per parametrized page, two
 * Web API routes, the catch-all TalnovioRoute, and a NotFound route last. Routes are tried in
 * insertion order, so the NotFound route is reached only when every earlier route declines the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.ViewModels;
using JALNORELServiceLibrary;


namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    /// <summary>
    /// Statik registration controller
    /// </summary>
    public class PageRegistration
    {
        #region Constants

        private const string PagesCacheKey = "ALL_PAGES";
        private const string LanguagesCacheKey = "ALL_LANGUAGES";

        #endregion Constants

        #region Methods

        public static void DefaultRouting()
        {
            // Reads the list that CacheData stored; if the entry is missing, no page routes are
            // added and only the fixed routes are registered.
            var pages = HttpContext.Current.Cache[PagesCacheKey] as List<PageViewModel>;
            var routes = RouteTable.Routes;

            if (pages != null)
            {
                // Longest PartialPath first, because routes are tried in order:
                // "a/b/{*RouteValue}" must be registered before "a/{*RouteValue}", or the shorter
                // catch-all would take "a/b/x". Only parametrized pages get a route here.
                foreach (var page in pages.OrderByDescending(i => i.PartialPath.Length).Where(i => i.IsParametrized))
                {
                    var stringRoute = CreateRouteString(page);
                    // Only the language Id is filled, because RouteAdd uses nothing else from it
                    // when naming the route.
                    RouteAdd(routes, page, new SiteLanguageViewModel { Id = page.SiteLanguageId }, stringRoute, false);
                }
            }

            // Built here but handed to RouteRegister only after the catch-all route, so it handles
            // only URLs that the page routes decline.
            RoutingElement routingElement = new RoutingElement
            {
                DefaultRouteValue = (new RouteValueDictionary
                {
                    {"controller",  "NotFound"},
                    {"action",  "index"},
                }),
                Url = "{controller}/{action}",
                Namespace = "Jalnorel.UI.Framework.Controllers",
                RouteName = "NotFound"
            };

            //Api Routing
            var authRoute = routes.MapHttpRoute(
              name: "DefaultApi",
              routeTemplate: "Auth/{controller}/{action}/{id}",
              defaults: new { id = RouteParameter.Optional }
            );

            authRoute.DataTokens = new RouteValueDictionary();
            // The namespace token is stored as a single string here, whereas RouteAdd and
            // RouteRegister store it as a list.
            authRoute.DataTokens["Namespaces"] = "Jalnorel.AuthenticationService.Controllers";

            //Api Routing
            var dataSourceRoute = routes.MapHttpRoute(
              name: "DataSourceApi",
              routeTemplate: "DataSource/{controller}",
              defaults: new { DataSource = "DataSource", IsCached = RouteParameter.Optional }
            );

            dataSourceRoute.DataTokens = new RouteValueDictionary();
            dataSourceRoute.DataTokens["Namespaces"] = typeof(Jalnorel.UI.Framework.Controllers.DataSourceController).Namespace;
        
            // Matches every URL. TalnovioRoute returns null when no page has the requested path,
            // which lets the NotFound route that follows try the request.
            RouteTable.Routes.MapTalnovioRoute(
               "UrlIdentifier", // Route name
              "{*UrlIdentifier}", // URL with parameters
              new { controller = "Page", action = "Index", UrlIdentifier = UrlParameter.Optional }, // Parameter defaults,
              new[] { "Jalnorel.UI.Framework.Controllers" });


            RouteRegister.Register(routingElement);
        }

        /// <summary>
        /// Turns a page path into a route URL pattern. A leading slash is stripped because ASP.NET
        /// route URLs may not start with "/". For example, PartialPath "/news" on a parametrized
        /// page gives "news/{*RouteValue}".
        /// </summary>
        private static string CreateRouteString(PageViewModel page)
        {
            string newFullRoute;

            if (page.PartialPath.IsNotNull() && page.PartialPath.StartsWith("/"))
            {
                if (page.IsParametrized)
                {
                    newFullRoute = page.PartialPath.Substring(1) + "/{*RouteValue}";
                }
                else
                {
                    newFullRoute = page.PartialPath.Substring(1);
                }
            }
            else
            {
                if (page.IsParametrized)
                {
                    newFullRoute = page.PartialPath + "/{*RouteValue}";
                }
                else
                {
                    // When a non-parametrized page's PartialPath has no leading slash, FullPath is
                    // used instead of PartialPath.
                    newFullRoute = page.FullPath;
                }
            }

            return newFullRoute;
        }

        /// <summary>
        /// Uygulama ayaga kalktiginda tum sayfalari cache ediyor
        /// </summary>
        public static void RegisterAllPages()
        {
            // CacheData must run first, because DefaultRouting reads the page list from the cache.
            CacheData();
            DefaultRouting();
        }

        /// <summary>
        /// Registers one page route, handled by ParametricPageRouteHandler, with controller Page
        /// and action Entry as defaults and the page id and path as data tokens. Route names are
        /// "languageId_pageId", such as "2_15", or "Default__2" when is404 is set.
        /// </summary>
        private static void RouteAdd(RouteCollection routes, PageViewModel page, SiteLanguageViewModel siteLanguage, string route, bool is404)
        {
            var defaults = new RouteValueDictionary
            {
                {"controller", "Page"},
                {"action", "Entry"},
                {"PageUrl", page.PartialPath}
            };

            var dataTokens = new RouteValueDictionary
            {
                {"Namespaces", new List<string> {"Jalnorel.UI.Framework.Controllers"}},
                {"PageId", page.Id},
                {"PartialPath", page.PartialPath}
            };

            string routeName = is404 ? "Default__" + siteLanguage.Id : siteLanguage.Id + "_" + page.Id;

            // Any exception raised while building or adding the route, such as a duplicate name in
            // RouteCollection.Add, is swallowed, so the remaining pages still register.
            try
            {
                routes.Add(routeName, new Route(route, defaults, null, dataTokens, new ParametricPageRouteHandler()));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches the active pages and languages through the site manager service and caches them
        /// with no expiry and NotRemovable priority; Insert overwrites any earlier entry under the
        /// same key.
        /// </summary>
        private static void CacheData()
        {
            var allPages = ServiceHelper<ISiteManagerService>.Use(s => s.GetActivePages());
            var allLanguages = ServiceHelper<ISiteManagerService>.Use(s => s.GetActiveSiteLanguages());

            HttpContext.Current.Cache.Insert(PagesCacheKey, allPages, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
            HttpContext.Current.Cache.Insert(LanguagesCacheKey, allLanguages, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
        }

        #endregion Methods
    }
}
