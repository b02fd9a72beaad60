/*
 * Produces form ids that are unique within one HTTP request, such as PluginForm0 and then
 * PluginForm1, by keeping a running counter in the request's HttpContext.Items.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Collections.Concurrent;
using System.Collections;

namespace Jalnorel.UI.Framework.Helper
{
    static class ViewConextEx
    {
        /// <summary>
        /// Keying Items with a private object instance keeps the counter apart from any
        /// string-keyed entries.
        /// </summary>
        static readonly object LastFormNumKey = new object();

        private static string DefaultFormIdGenerator(this ViewContext viewContext)
        {
            var formNumber = IncrementFormCount(viewContext.HttpContext.Items);
            return "PluginForm" + formNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static int IncrementFormCount(IDictionary items)
        {
            var lastNum = items[LastFormNumKey];
            // With no stored value this is the request's first form, so it gets 0; the next call
            // stores and returns 1.
            var newNum = lastNum != null ? (int)lastNum + 1 : 0;
            items[LastFormNumKey] = newNum;
            return newNum;
        }

        public static string FormIdGenerator(this ViewContext viewContext)
        {
            return viewContext.DefaultFormIdGenerator();
        }
    }
}
