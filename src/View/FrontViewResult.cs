/*
 * Serves a view built directly from a template engine chosen by file extension, bypassing the
 * usual view lookup.
 */
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.View
{
    public class FrontViewResult:ViewResult
    {
        private readonly IViewEngine _viewEngine;

        public FrontViewResult(ControllerContext controllerContext, string fileExtension, string viewVirtualPath):this(controllerContext,fileExtension,viewVirtualPath,"")
        {
        }

        public FrontViewResult(ControllerContext controllerContext, string fileExtension, string viewVirtualPath, string masterVirtualPath)
        {
            // The view and its engine are resolved once here; an empty master path is passed by
            // the shorter overload.
            var templateEngine = TemplateEngines.GetEngineByFileExtension(fileExtension);
            View = templateEngine.CreateView(controllerContext, viewVirtualPath, masterVirtualPath);
            _viewEngine = templateEngine.GetViewEngine();
        }

        /// <summary>
        /// Returns the prebuilt view rather than searching view locations.
        /// </summary>
        protected override ViewEngineResult FindView(ControllerContext context)
        {
            return new ViewEngineResult(View, _viewEngine);
        }
    }
}
