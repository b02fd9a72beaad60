using System;
using System.Text;
using System.Web.Mvc;
using JALNOREL.Common;
using JALNOREL.Common.Globalization;
using Jalnorel.UI.Framework.Extension;
using Jalnorel.UI.Framework.Web.Mvc.Routing;

namespace SamplePlugin.Controllers
{
    /// <summary>
    /// The example's sample plugin: one action for each use of the framework that the example shows.
    /// </summary>
    public class HelloController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.UniqId = ControllerContext.GetPluginContext().PagePlugin.UniqId;
            return View(model: ControllerContext.GetPluginContext().GetProperty("Greeting"));
        }

        public ActionResult Fail()
        {
            throw new InvalidOperationException("Sample plugin failed");
        }

        public ActionResult Broken()
        {
            ControllerContext.GetPluginContext().ErrorHtml = "<p class=\"error\">Sample plugin is not available</p>";
            return View();
        }

        public ActionResult Param()
        {
            return View(model: RouteData.GetRouteValue("RouteValue"));
        }

        /// <summary>
        /// The view writes a new id on each render, so a cached output shows the same one again.
        /// </summary>
        public ActionResult Stamp()
        {
            ViewBag.UniqId = ControllerContext.GetPluginContext().PagePlugin.UniqId;
            return View("Stamp");
        }

        /// <summary>
        /// The "kind" query value, read through the page's value provider, picks a result that
        /// takes over the whole response; without it the plugin renders in its slot.
        /// </summary>
        public ActionResult Exclusive(string kind)
        {
            ViewBag.UniqId = ControllerContext.GetPluginContext().PagePlugin.UniqId;
            switch (kind)
            {
                case "json": return Json(new { exclusive = "json" }, JsonRequestBehavior.AllowGet);
                case "content": return Content("exclusive content");
                case "file": return File(Encoding.UTF8.GetBytes("exclusive file"), "text/plain", "exclusive.txt");
                case "partial": return PartialView("Stamp");
                case "javascript": return JavaScript("var exclusive = 'javascript';");
                case "redirect": return RedirectToRoute(new { pluginname = "Sample", controller = "Hello", action = "Locale" });
                default: return View("Stamp");
            }
        }

        /// <summary>
        /// A form whose "posturl" names the Send action of this plugin.
        /// </summary>
        public ActionResult Form()
        {
            return View();
        }

        /// <summary>
        /// No verb attribute: a method with one that also matches (Shout, when its button is
        /// pressed) is taken before it.
        /// </summary>
        public ActionResult Send(string name)
        {
            return View("Sent", model: name);
        }

        /// <summary>
        /// Chosen over Send when the "button:Shout" button is pressed.
        /// </summary>
        [HttpPost]
        [MultipleSubmit(Name = "button", Argument = "Shout")]
        public ActionResult Shout(string name)
        {
            return View("Sent", model: name.ToUpperInvariant());
        }

        public ActionResult Links()
        {
            return View();
        }

        public ActionResult Assets()
        {
            return View();
        }

        public ActionResult Props()
        {
            var context = ControllerContext.GetPluginContext();
            return View(model: context.GetProperty("Greeting") + "|" + context.GetProperty("Footer"));
        }

        /// <summary>
        /// For the standalone route: the request's language.
        /// </summary>
        public ActionResult Locale()
        {
            return View(model: CallContext.Current.GetObject<LocalizationModel>().Language);
        }
    }
}
