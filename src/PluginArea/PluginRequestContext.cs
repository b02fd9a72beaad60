/*
 * Request context for a plugin controller that also carries the plugin's context and the hosting
 * page's controller context. InitializeController reads the page context to reuse the page's value
 * provider.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginRequestContext : RequestContext
    {
        public PluginContext PluginContext { get; private set; }

        public ControllerContext PageControllerContext { get; set; }

        public PluginRequestContext(HttpContextBase httpContext, RouteData routeData,PluginContext pluginContext)
            : base(httpContext, routeData)
        {
            PluginContext = pluginContext;
        }
    }
}
