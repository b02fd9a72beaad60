using System.Web.Mvc;

namespace Jalnorel.UI.Framework.View
{
    /// <summary>
    /// A Custom Razor View Engine
    /// </summary>
    public class CustomRazorViewEngine : RazorViewEngine
    {
        /// <summary>
        /// Only the area formats are replaced, so non-area lookups keep the Razor defaults. {0} is
        /// the view, {1} the controller and {2} the area. The first existing file in list order
        /// wins: plugins, extensions, areas, then shared.
        /// </summary>
        public CustomRazorViewEngine()
            : base()
        {
            var viewLocations = new[] {
                "~/Modules/Plugins/{2}/Views/{1}/{0}.cshtml", //Plugin Area
                "~/Modules/Plugins/{2}/Views/Shared/{0}.cshtml", //Plugin Area

                "~/Modules/Extensions/{2}/Views/{1}/{0}.cshtml", //Plugin Area
                "~/Modules/Extensions/{2}/Views/Shared/{0}.cshtml", //Plugin Area

                "~/Areas/{2}/Views/{1}/{0}.cshtml", //Admin Area
                "~/Areas/{2}/Views/Shared/{0}.cshtml", //Admin Area
                "~/Views/Shared/{0}.cshtml", //Our Real Shared View Location
            };

            // Views and partials also fall back to the Talnovio area before the shared folder.
            // Master layouts use viewLocations, which has no Talnovio entries.
            var areaViewLocations = new[] {
                "~/Modules/Plugins/{2}/Views/{1}/{0}.cshtml", //Plugin Area
                "~/Modules/Plugins/{2}/Views/Shared/{0}.cshtml", //Plugin Area

                "~/Modules/Extensions/{2}/Views/{1}/{0}.cshtml", //Plugin Area
                "~/Modules/Extensions/{2}/Views/Shared/{0}.cshtml", //Plugin Area

                "~/Areas/{2}/Views/{1}/{0}.cshtml", //Admin Area
                "~/Areas/{2}/Views/Shared/{0}.cshtml", //Admin Area

                "~/Areas/Talnovio/Views/{1}/{0}.cshtml", //Admin Area
                "~/Areas/Talnovio/Views/Shared/{0}.cshtml", //Admin Area

                "~/Views/Shared/{0}.cshtml", //Our Real Shared View Location
            };

            AreaMasterLocationFormats = viewLocations;
            AreaViewLocationFormats = areaViewLocations;
            AreaPartialViewLocationFormats = areaViewLocations;
        }
    }
}
