/*
 * Binds query string values from the given controller context's request. For plugin controllers,
 * that is the query string parsed from the plugin URL, not the page's.
 */
using System.Globalization;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginQueryStringValueProvider : NameValueCollectionValueProvider
    {
        public PluginQueryStringValueProvider(ControllerContext controllerContext) :
            base(controllerContext.HttpContext.Request.QueryString, CultureInfo.CurrentCulture)
        {
        }
    }
}
