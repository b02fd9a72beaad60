/*
 * Registration helpers that turn RoutingElement and RoutingHttpElement descriptions into routes in
 * the global MVC route table or the Web API configuration, plus a shortcut for mapping an
 * IHttpHandler to a URL.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Http.Dispatcher;
using System.Web.Http.Routing;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common.Extension;
using Jalnorel.UI.Framework.Web.Http;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    public class RouteRegister
    {
        #region Methods

        /// <summary>
        /// Builds a collection holding a single route: the element's Url pattern and defaults, no
        /// constraints, a Namespaces list, and its handler, stored under RouteName.
        /// </summary>
        public static RouteCollection CreateRouteCollection(RoutingElement routingElement)
        {
            var routes = new RouteCollection();

            lock (routes)
            {
                var route = new Route(routingElement.Url, routingElement.DefaultRouteValue, new RouteValueDictionary(), GetDataTokens(routingElement), routingElement.RouteHandler);

                // The "area" token is added only when an area name is set.
                if (routingElement.AreaName.IsNotNull()) route.DataTokens.Add("area", routingElement.AreaName);

                routes.Add(routingElement.RouteName, route);
            }

            return routes;
        }

        private static RouteValueDictionary GetDataTokens(RoutingElement routingElement)
        {
            var dataTokens = new RouteValueDictionary();
            dataTokens["Namespaces"] = new List<string> { routingElement.Namespace };
            return dataTokens;
        }

        /// <summary>
        /// Routes are copied into RouteTable.Routes through the unnamed Add, so the route name is
        /// not carried over, and any exception from the add is ignored.
        /// </summary>
        public static void Register(RoutingElement element)
        {
            var routeCollection = CreateRouteCollection(element);

            var routeTable = RouteTable.Routes;

            foreach (var route in routeCollection)
            {
                try
                {
                    routeTable.Add(route);
                }
                catch (System.Exception)
                {
                }
            }
        }

        #region Http

        private static HttpRouteValueDictionary GetHttpDataTokens(RoutingHttpElement routingElement)
        {
            var dataTokens = new HttpRouteValueDictionary();
            dataTokens.Add("Namespaces", routingElement.Namespace);
            return dataTokens;
        }

        /// <summary>
        /// Adds "namespaces" to the element's own HttpDefaultRouteValue, which must therefore be
        /// non-null; a second call with the same element throws on the duplicate key.
        /// </summary>
        private static IHttpRoute GetHttpRoute(RoutingHttpElement element)
        {
            element.HttpDefaultRouteValue.Add("namespaces", element.Namespace);

            return new HttpRoute(element.RouteTemplate, element.HttpDefaultRouteValue, new HttpRouteValueDictionary(), GetHttpDataTokens(element), element.Handler);
        }

        /// <summary>
        /// Each call installs a new NamespaceHttpControllerSelector in the global configuration,
        /// replacing the registered selector, and then adds the route under its name.
        /// </summary>
        public static void RegisterHttp(RoutingHttpElement element)
        {
            var route = GetHttpRoute(element);
            var configuration = System.Web.Http.GlobalConfiguration.Configuration;
            configuration.Services.Replace(typeof(IHttpControllerSelector), new NamespaceHttpControllerSelector(configuration));
            configuration.Routes.Add(element.RouteName, route);
        }
        #endregion

        public static void RegisterHandler<T>(string url) where T : IHttpHandler, new()
        {
            RouteTable.Routes.MapHttpHandler<T>(url);
        }

        #endregion Methods
    }
}
