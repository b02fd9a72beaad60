using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Extension
{
    public static class ControllerUtility
    {
        /// <summary>
        /// Creates a controller with a ControllerContext on the current request. Without route data
        /// the route names only the controller.
        /// </summary>
        public static T CreateController<T>(RouteData routeData) where T : Controller, new()
        {
            var controller = new T();
            if (routeData == null)
            {
                routeData = new RouteData();
                routeData.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            }
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), routeData, controller);
            return controller;
        }
    }
}
