using System.Web.Mvc;

namespace Jalnorel.UI.Framework.View
{
    /// <summary>
    /// The Razor template engine: layouts are .cshtml files rendered by a RazorView.
    /// </summary>
    public class RazorTemplateEngine : ITemplateEngine
    {
        private readonly CustomRazorViewEngine _viewEngine = new CustomRazorViewEngine();
        private readonly RazorLayoutPositionParser _layoutPositionParser = new RazorLayoutPositionParser();

        public string Name
        {
            get { return "Razor"; }
        }

        public string GetFileExtensionForLayout()
        {
            return ".cshtml";
        }

        public ILayoutPositionParser GetLayoutPositionParser()
        {
            return _layoutPositionParser;
        }

        /// <summary>
        /// No _ViewStart page runs for the layout file; the view engine's file extensions are
        /// passed as MVC's RazorViewEngine does.
        /// </summary>
        public IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            return new RazorView(controllerContext, viewPath, masterPath, false, _viewEngine.FileExtensions);
        }

        public IViewEngine GetViewEngine()
        {
            return _viewEngine;
        }
    }
}
