using System.Web.Mvc;
using Jalnorel.UI.Framework.Services;
using Jalnorel.UI.Framework.Utilities;

namespace Jalnorel.UI.Framework.Controllers
{
    /// <summary>
    /// The editors' toolbox: the admin menus of the signed-in user, and the controller context the
    /// overlay views of PluginActionResultExecutor render with.
    /// </summary>
    public class ManagementToolBoxController : Controller
    {
        public const string ViewPath = "~/areas/talnovio/Views/ManagementToolBox/";

        [ChildActionOnly]
        public ActionResult Index(string skinName)
        {
            return Menu(skinName, "Index.cshtml");
        }

        [ChildActionOnly]
        public ActionResult Header(string skinName)
        {
            return Menu(skinName, "Header.cshtml");
        }

        /// <summary>
        /// Nothing for a visitor without a signed-in account. IsCurrent is judged against the
        /// request that renders the layout.
        /// </summary>
        private ActionResult Menu(string skinName, string viewName)
        {
            if (UserUtility.CurrentUser == null)
            {
                return new EmptyResult();
            }
            ViewBag.SkinName = skinName;
            ViewBag.Account = UserUtility.CurrentUser;
            ViewBag.CurrentContext = ControllerContext.IsChildAction ? ControllerContext.ParentActionViewContext : ControllerContext;
            return PartialView(ViewPath + viewName, AdministrationMenuService.GetAuthenticatedMenu());
        }
    }
}
