/*
 * Adds FrontHtml to HtmlHelper, binding a new FrontHtmlHelper to Page_Context.Current.
 */
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.View
{
    public static class HtmlExtensions
    {
        public static FrontHtmlHelper FrontHtml(this HtmlHelper html)
        {
            return new FrontHtmlHelper(Page_Context.Current, html);
        }
    }
}
