/*
 * Declares before-action and after-action hooks that take MVC's executing and executed filter
 * contexts.
 */
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Controllers.ActionFilters
{
    public interface IPageEntry
    {
        #region Methods

        void OnActionExecuting(ActionExecutingContext filterContext);

        void OnActionExecuted(ActionExecutedContext filterContext);

        #endregion Methods
    }
}
