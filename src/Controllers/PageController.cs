using System.Linq;
using System.Web.Mvc;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Models.Pages;
using Jalnorel.UI.Framework.Models.Templates;
using Jalnorel.UI.Framework.PluginArea;
using Jalnorel.UI.Framework.Utilities;
using Jalnorel.UI.Framework.View;
using JALNORELServiceLibrary;

namespace Jalnorel.UI.Framework.Controllers
{
    /// <summary>
    /// Every page route ends here, with the page id in the route's data tokens.
    /// </summary>
    public class PageController : Controller
    {
        /// <summary>
        /// Runs the actions of the page's plugins, then renders the page's layout, whose positions
        /// render the plugins' results. An exclusive plugin result has already written the response.
        /// </summary>
        public ActionResult Entry()
        {
            var pageId = (int)RouteData.DataTokens["PageId"];
            var pageModel = PageUtility.GetAllPages().First(i => i.Id == pageId);
            var page = new Page
            {
                PageModel = pageModel,
                FullPath = pageModel.FullPath,
                Layout = new Layout(pageModel.LayoutName, pageModel.TemplateFolder)
            };
            var pagePlugins = ServiceHelper<IPageManagerService>.Use(s => s.GetPagePlugins(pageId));

            Page_Context.Current.InitContext(page, pagePlugins, ControllerContext);

            if (!PluginExecutor.ExecutePluginControllerAction())
            {
                return new EmptyResult();
            }

            return new FrontViewResult(ControllerContext, page.Layout.FileExtension, page.Layout.TemplateFileVirutalPath);
        }
    }
}
