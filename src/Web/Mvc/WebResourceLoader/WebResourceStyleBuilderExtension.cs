using System.Linq;
using System.Web;
using System.Web.Mvc;
using JALNOREL.Common.Helper;
using Jalnorel.UI.Framework.PluginArea;
using System.Web.Optimization;

namespace Jalnorel.UI.Framework.Web.Mvc.WebResourceLoader
{
    /// <summary>
    /// Restfull Plugin Sistemindeki Web Kütüphanelerini kontrol altına alan sınıf
    /// </summary>
    public static class WebResourceStyleBuilderExtension
    {
        #region Methods
        #region Init
        public static WebResourceStyleBuilder Style(this HtmlHelper helper)
        {
            return new WebResourceStyleBuilder();
        }
        #endregion

        #region Add
        public static WebResourceStyleBuilder Add(this WebResourceStyleBuilder webResource, params string[] paths)
        {
            foreach (var path in paths)
            {
                Add(webResource, path);
            }

            return webResource;
        }

        /// <summary>
        /// Paths starting with "/" are app-root relative, so "/css/a.css" becomes "~/css/a.css";
        /// any other path is resolved against the current plugin's virtual path.
        /// </summary>
        public static WebResourceStyleBuilder Add(this WebResourceStyleBuilder webResource, string path)
        {
            var newFilepath = path;

            if (path.StartsWith("/"))
            {
                newFilepath = "~" + path;
            }
            else
            {
                newFilepath = UrlUtility.Combine(PluginContext.Current.PluginPath.VirtualPath, newFilepath);
            }

            if (newFilepath == null) return webResource;

            // Duplicates are skipped and first-added order is kept, which is the order the bundle
            // includes them.
            if (Page_Context.Current.Styles.All(i => i != newFilepath))
                Page_Context.Current.Styles.Add(newFilepath);

            return webResource;
        }
        #endregion

        #region Settings
        public static WebResourceStyleBuilder Configuration(this WebResourceStyleBuilder webResource)
        {
            return webResource;
        }
        #endregion

        #region Bundle
        /// <summary>
        /// One bundle path per plugin, e.g. plugin "Blog" gives "~/bundle/Blog".
        /// </summary>
        public static IHtmlString Bundle(this WebResourceStyleBuilder webResource)
        {
            var virtualPath = "~/bundle/" + PluginContext.Current.PluginInfo.PluginName;

            return Bundle(webResource, virtualPath);

        }

        public static IHtmlString Bundle(this WebResourceStyleBuilder webResource, string virtualPath)
        {
            // Registers every style collected in the page context so far with the default CSS
            // transform, then renders the link tags.
            // The bundle path is shared by every page of the plugin, so registering and
            // rendering are one step for concurrent requests.
            IHtmlString result;
            lock (BundleTable.Bundles)
            {
                BundleConfigRegister.RegisterStyle(virtualPath, Page_Context.Current.Styles.ToArray());
                result = Styles.Render(virtualPath);
            }
            return result;
        }
        #endregion
        #endregion Methods
    }
}
