/*
 * Plain settings objects, each describing one MVC route (RoutingElement) or one Web API route
 * (RoutingHttpElement), that RouteRegister turns into registered routes.
 */
using System.Web.Routing;
using JALNOREL.Common.Extension;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    public class RoutingElement
    {
        #region Constructors

        public RoutingElement()
        {
            // Defaults are applied first, and RouteHandler is then set to MvcRouteHandler, so
            // after construction the handler is MvcRouteHandler unless reassigned.
            this.ApplyDefaultValues();
            this.RouteHandler = new System.Web.Mvc.MvcRouteHandler();
        }

        #endregion Constructors

        #region Properties

        public string AreaName { get; set; }

        public string RouteName { get; set; }

        public string Url { get; set; }

        public RouteValueDictionary DefaultRouteValue { get; set; }

        public string Namespace { get; set; }

        public IRouteHandler RouteHandler { get; set; }

        #endregion Properties
    }

    public class RoutingHttpElement
    {
        #region Properties

        public string RouteName { get; set; }

        public string RouteTemplate { get; set; }

        /// <summary>
        /// Must be set before RouteRegister.RegisterHttp, which adds a namespaces entry to it.
        /// </summary>
        public System.Web.Http.Routing.HttpRouteValueDictionary HttpDefaultRouteValue { get; set; }

        public string Namespace { get; set; }

        public System.Net.Http.HttpMessageHandler Handler { get; set; }

        #endregion Properties
    }
}
