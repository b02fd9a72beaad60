/*
 * Result-executed context that also carries the HTML to show for a plugin. ExecuteActionResult
 * fills it with the error text or the plugin's ErrorHtml on failure.
 */
using System;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.PluginArea
{
    public class PluginResultExecutedContext : ResultExecutedContext
    {
        public string ResultHtml { get; private set; }

        public PluginResultExecutedContext(ControllerContext controllerContext, ActionResult result, bool canceled, Exception exception, string resultHtml) : base(controllerContext, result, canceled, exception)
        {
            ResultHtml = resultHtml;
        }
    }
}
