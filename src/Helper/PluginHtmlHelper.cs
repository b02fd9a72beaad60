using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Jalnorel.UI.Framework.PluginArea;

namespace Jalnorel.UI.Framework.Helper
{
    /// <summary>
    /// HtmlHelper whose links are built from the plugin's own route table.
    /// </summary>
    public class PluginHtmlHelper : HtmlHelper
    {
        public PluginHtmlHelper(ViewContext viewContext, IViewDataContainer viewDataContainer, RouteCollection routeCollection)
            : base(viewContext, viewDataContainer, routeCollection)
        {
        }

        /// <summary>
        /// The hidden "posturl" form field that PluginHttpRequest reads back:
        /// PluginName.Controller.Action.UniqId, with the dots of the plugin name written as "_".
        /// Left out values are those of the plugin that renders the view.
        /// </summary>
        public IHtmlString PostUrl(PluginRequestContext context, string action, string controller, string pluginName)
        {
            var pagePlugin = context.PluginContext.PagePlugin;
            action = action ?? context.RouteData.GetRequiredString("action");
            controller = controller ?? context.RouteData.GetRequiredString("controller");
            pluginName = (pluginName ?? pagePlugin.PluginName).Replace(".", "_");

            var value = string.Join(".", pluginName, controller, action, pagePlugin.UniqId);
            return new HtmlString("<input type=\"hidden\" name=\"posturl\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\" />");
        }
    }

    public class PluginHtmlHelper<TModel> : HtmlHelper<TModel>
    {
        public PluginHtmlHelper(ViewContext viewContext, IViewDataContainer viewDataContainer, RouteCollection routeCollection)
            : base(viewContext, viewDataContainer, routeCollection)
        {
        }
    }
}
