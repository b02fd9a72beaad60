using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Controllers
{
    /// <summary>
    /// The default of the "NotFound" route, reached when no page matches the URL.
    /// </summary>
    public class NotFoundController : Controller
    {
        public ActionResult Index()
        {
            Response.StatusCode = 404;
            return Content("Sayfa bulunamadı");
        }
    }
}
