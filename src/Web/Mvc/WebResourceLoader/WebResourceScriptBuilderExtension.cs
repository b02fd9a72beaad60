/*
 * Fluent view helpers for page scripts. Html.Script() starts a chain, Add collects resolved paths
 * into the current page context without duplicates, and Bundle registers everything collected so
 * far as one bundle named after the current plugin and renders its script tags. Add calls must
 * come before Bundle for their paths to be included.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using JALNOREL.Common.Helper;
using Jalnorel.UI.Framework.PluginArea;
using System.Web.Optimization;

namespace Jalnorel.UI.Framework.Web.Mvc.WebResourceLoader
{
    public static class WebResourceScriptBuilderExtension
    {
        #region Methods
        #region Init
        public static WebResourceScriptBuilder Script(this HtmlHelper helper)
        {
            return new WebResourceScriptBuilder();
        }
        #endregion

        #region Add
        public static WebResourceScriptBuilder Add(this WebResourceScriptBuilder webResource, params string[] paths)
        {
            foreach (var path in paths)
            {
                Add(webResource, path);
            }

            return webResource;
        }

        public static WebResourceScriptBuilder Add(this WebResourceScriptBuilder webResource, string path)
        {
            var newFilepath = path;

            // A leading "/" means app-root relative, so "/js/a.js" becomes "~/js/a.js"; other
            // paths are combined with the current plugin's virtual path.
            if (path.StartsWith("/"))
            {
                newFilepath = "~" + path;
            }
            else
            {
                newFilepath = UrlUtility.Combine(PluginContext.Current.PluginPath.VirtualPath, newFilepath);
            }

            // If combining the paths yields null, nothing is added.
            if (newFilepath == null) return webResource;

            // An exact, case-sensitive comparison keeps the same path from being added twice.
            if (Page_Context.Current.Scripts.All(i => i != newFilepath))
                Page_Context.Current.Scripts.Add(newFilepath);

            return webResource;
        }
        #endregion

        #region Settings
        public static WebResourceScriptBuilder Configuration(this WebResourceScriptBuilder webResource)
        {
            return webResource;
        }
        #endregion

        #region Bundle
        public static IHtmlString Bundle(this WebResourceScriptBuilder webResource)
        {
            // Plugin "Gallery" gives "~/bundle/Gallery".
            var virtualPath = "~/bundle/" + PluginContext.Current.PluginInfo.PluginName;
            return Bundle(webResource, virtualPath);
        }

        public static IHtmlString Bundle(this WebResourceScriptBuilder webResource, string virtualPath)
        {
            // Registers every script collected in the page context so far, then renders the bundle
            // tags.
            // The bundle path is shared by every page of the plugin, so registering and
            // rendering are one step for concurrent requests.
            IHtmlString result;
            lock (BundleTable.Bundles)
            {
                // The list is not cleared, so a later Bundle call in the same page registers
                // earlier scripts again.
                BundleConfigRegister.RegisterScript(virtualPath, Page_Context.Current.Scripts.ToArray());
                result = Scripts.Render(virtualPath);
            }
            return result;
        }
        #endregion
        #endregion Methods
    }
}
