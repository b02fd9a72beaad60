using System.Web.Mvc;

namespace Jalnorel.UI.Framework.View
{
    /// <summary>
    /// A template engine that renders layouts: it names their file extension, finds the positions
    /// a layout body holds and makes the view of a layout file.
    /// </summary>
    public interface ITemplateEngine
    {
        string Name { get; }

        string GetFileExtensionForLayout();

        ILayoutPositionParser GetLayoutPositionParser();

        IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath);

        IViewEngine GetViewEngine();
    }
}
