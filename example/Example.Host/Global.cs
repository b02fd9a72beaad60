using System.Web;
using System.Web.Http.Routing;
using System.Web.Routing;
using Jalnorel.UI.Framework.Controllers;
using Jalnorel.UI.Framework.Initialize;
using Jalnorel.UI.Framework.Web.Mvc.Routing;

namespace Example.Host
{
    /// <summary>
    /// The host's part: starts the framework and adds the example's own routes.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start()
        {
            FrameworkStart.Start();
            ((Route)RouteTable.Routes["DefaultApi"]).RouteHandler = new SessionControllerRouteHandler();

            RouteRegister.Register(new RoutingElement
            {
                RouteName = "SampleStandalone",
                Url = "standalone/{pluginname}/{controller}/{action}",
                DefaultRouteValue = new RouteValueDictionary { { "pluginname", "Sample" }, { "controller", "Hello" }, { "action", "Index" } },
                Namespace = "SamplePlugin.Controllers",
                AreaName = "Sample",
                RouteHandler = new PluginRouteHandler()
            });

            // Three segments, so the NotFound route "{controller}/{action}" does not take the URL first.
            RouteRegister.RegisterHandler<PingHandler>("example/handler/ping");

            // A Web API route by namespace: it installs the namespace selector for every Web API route.
            RouteRegister.RegisterHttp(new RoutingHttpElement
            {
                RouteName = "ExampleApi",
                RouteTemplate = "example/api/{controller}",
                HttpDefaultRouteValue = new HttpRouteValueDictionary(),
                Namespace = typeof(DataSourceController).Namespace
            });
        }
    }
}
