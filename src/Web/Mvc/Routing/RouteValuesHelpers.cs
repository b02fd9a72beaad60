using System;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    public static class RouteValuesHelpers
    {
        #region Methods

        /// <summary>
        /// Matches an app-relative URL such as "~/news" against the global route table; null when
        /// no route matches.
        /// </summary>
        public static RouteData GetRouteDataByUrl(string appRelativeUrl)
        {
            if (string.IsNullOrEmpty(appRelativeUrl))
                return null;

            // "~/news" becomes http://localhost/news; the path is already app-relative, so no
            // application path is cut from it.
            var path = appRelativeUrl.TrimStart('~');
            if (!path.StartsWith("/"))
                path = "/" + path;

            var routeInfo = new RouteInfo(new Uri("http://localhost" + path), null);
            return routeInfo.RouteData;
        }

        #endregion Methods
    }
}
