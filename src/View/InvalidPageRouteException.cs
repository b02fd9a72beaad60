/*
 * Exception tied to a page whose route lacks a default value.
 */
using System;
using Jalnorel.UI.Framework.Models.Pages;

namespace Jalnorel.UI.Framework.View
{
    public class InvalidPageRouteException : Exception
    {
        public InvalidPageRouteException(Page page):base(string.Format("Lütfen default route value değerini veriniz", page))
        {
            Page = page;
        }

        /// <summary>
        /// The page that caused the error, for callers inspecting the exception.
        /// </summary>
        public virtual Page Page { get; private set; }
    }
}
