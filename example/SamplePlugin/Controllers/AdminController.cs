using System.Web.Mvc;
using Jalnorel.UI.Framework.Authorization;
using Jalnorel.UI.Framework.PluginAttribute;

namespace SamplePlugin.Controllers
{
    /// <summary>
    /// The sample plugin's admin page: its menu comes from plugin.json, and only admins run it.
    /// </summary>
    [AdminController]
    [Authorization(Role = "admin")]
    public class AdminController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }

    /// <summary>
    /// Names a role that the example's data lacks, so the start inserts it.
    /// </summary>
    [Authorization(Role = "editor")]
    public class EditorController : Controller
    {
        public ActionResult Index()
        {
            return Content("Editor desk");
        }
    }
}
