using System;
using System.Web.Mvc;
using Jalnorel.UI.Framework.Extension;
using Jalnorel.UI.Framework.Web.Mvc.Routing;

namespace SamplePlugin.Controllers
{
    /// <summary>
    /// The example's sample plugin: one action for each job the example shows.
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
    }
}
