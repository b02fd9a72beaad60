/*
 * Lets an IHttpHandler type be mapped to a URL pattern in a RouteCollection. The route handler
 * creates a new THandler for each matched request.
 */
using System.Web;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.Web.Mvc.Routing
{
    public class HttpHandlerRouteHandler<THandler> : IRouteHandler where THandler : IHttpHandler, new()
    {
        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return new THandler();
        }
    }

    public static class HttpHandlerExtensions
    {
        public static void MapHttpHandler<THandler>(this RouteCollection routes, string url) where THandler : IHttpHandler, new()
        {
            // The short form adds an unnamed route with no defaults or constraints, since a
            // RouteValueDictionary built from null is empty.
            MapHttpHandler<THandler>(routes, null, url, null, null);
        }

        public static void MapHttpHandler<THandler>(this RouteCollection routes, string name, string url, object defaults, object constraints) where THandler : IHttpHandler, new()
        {
            Route route = new Route(url, new HttpHandlerRouteHandler<THandler>());
            route.Defaults = new RouteValueDictionary(defaults);
            route.Constraints = new RouteValueDictionary(constraints);
            routes.Add(name, route);
        }
    }
}
