using System.Web.Mvc;
using Jalnorel.UI.Framework.PluginArea;

namespace Jalnorel.UI.Framework.Extension
{
    public static class PluginContextExtension
    {
        /// <summary>
        /// An action counts as successful when no exception came back with it.
        /// </summary>
        public static bool IsSuccessful(this PluginActionInvokedContext actionInvokedContext)
        {
            return actionInvokedContext.ExceptionContext == null;
        }

        /// <summary>
        /// The plugin context of the plugin request this controller context runs on. A page's own
        /// controller context is no plugin request, and the cast throws.
        /// </summary>
        public static PluginContext GetPluginContext(this ControllerContext controllerContext)
        {
            return ((PluginRequestContext)controllerContext.RequestContext).PluginContext;
        }
    }
}
