/*
 * Renders an MVC view or partial view to a string: it looks the view up through every registered
 * view engine, renders it into a StringWriter with the calling controller's ViewData and TempData,
 * and hands the view back to its engine before returning the text.
 */
using System.IO;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Extension
{
    public static class RazorExtension
    {
        /// <summary>
        /// Renders a view, found by its path through the registered view engines, into a string.
        /// </summary>
        public static string RenderViewToString(ControllerContext controllerContext, string viewPath, object model, bool partial)
        {
            // The null master name passes no explicit layout to FindView, so the engine uses the
            // view's own layout settings.
            var viewEngineResult = partial
                ? ViewEngines.Engines.FindPartialView(controllerContext, viewPath)
                : ViewEngines.Engines.FindView(controllerContext, viewPath, null);

            // This sets the model on the controller's own ViewData, which the view context then
            // shares, so the controller's model is replaced for the rest of the request.
            controllerContext.Controller.ViewData.Model = model;
            using (var writer = new StringWriter())
            {
                var viewContext = new ViewContext(controllerContext, viewEngineResult.View, controllerContext.Controller.ViewData, controllerContext.Controller.TempData, writer);
                viewEngineResult.View.Render(viewContext, writer);
                // The view is released only after Render has written everything into the writer,
                // and before the text is read out.
                viewEngineResult.ViewEngine.ReleaseView(controllerContext, viewEngineResult.View);
                return writer.ToString();
            }
        }
    }
}
