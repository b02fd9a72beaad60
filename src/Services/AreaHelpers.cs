using System.Web.Mvc;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Services
{
    /// <summary>
    /// Reads the area of a route as MVC does; MVC's own AreaHelpers is internal.
    /// </summary>
    public static class AreaHelpers
    {
        /// <summary>
        /// The "area" data token first, then the area of a route that has one; null outside any area.
        /// </summary>
        public static string GetAreaName(RouteData routeData)
        {
            if (routeData == null)
                return null;

            object area;
            if (routeData.DataTokens.TryGetValue("area", out area))
            {
                return area as string;
            }

            return GetAreaName(routeData.Route);
        }

        private static string GetAreaName(RouteBase route)
        {
            var routeWithArea = route as IRouteWithArea;
            if (routeWithArea != null)
            {
                return routeWithArea.Area;
            }

            var castRoute = route as Route;
            if (castRoute != null && castRoute.DataTokens != null)
            {
                return castRoute.DataTokens["area"] as string;
            }

            return null;
        }
    }
}
