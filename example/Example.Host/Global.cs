using System.Web;
using System.Web.Routing;
using System.Web.SessionState;
using Jalnorel.UI.Framework.Initialize;
using Jalnorel.UI.Framework.Web.Mvc.Routing;

namespace Example.Host
{
    /// <summary>
    /// The host's part: starts the framework and adds the example's own standalone plugin route.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start()
        {
            FrameworkStart.Start();

            RouteRegister.Register(new RoutingElement
            {
                RouteName = "SampleStandalone",
                Url = "standalone/{pluginname}/{controller}/{action}",
                DefaultRouteValue = new RouteValueDictionary { { "pluginname", "Sample" }, { "controller", "Hello" }, { "action", "Index" } },
                Namespace = "SamplePlugin.Controllers",
                AreaName = "Sample",
                RouteHandler = new PluginRouteHandler()
            });
        }

        /// <summary>
        /// Web API gives no session unless asked: the sign-in service needs it.
        /// </summary>
        protected void Application_PostAuthorizeRequest()
        {
            if (Request.AppRelativeCurrentExecutionFilePath.StartsWith("~/Auth/", System.StringComparison.OrdinalIgnoreCase))
            {
                HttpContext.Current.SetSessionStateBehavior(SessionStateBehavior.Required);
            }
        }
    }
}
