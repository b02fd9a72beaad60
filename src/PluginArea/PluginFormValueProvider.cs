/*
 * Supplies posted form values for model binding from the request's unvalidated form, so ASP.NET
 * request validation is skipped, and parses them with the current culture.
 */
using System.Globalization;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginFormValueProvider : NameValueCollectionValueProvider
    {
        public PluginFormValueProvider(ControllerContext controllerContext)
            : base(controllerContext.HttpContext.Request.Unvalidated.Form, CultureInfo.CurrentCulture)
        {
        }
    }
}
