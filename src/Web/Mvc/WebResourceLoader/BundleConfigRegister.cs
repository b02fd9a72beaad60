/*
 * Thin helpers that create a style or script bundle at a virtual path from one or more file paths
 * and add it to the global BundleTable.
 */
using System.Web;
using System.Web.Optimization;

namespace Jalnorel.UI.Framework.Web.Mvc.WebResourceLoader
{
    public static class BundleConfigRegister
    {
        #region Methods

        public static void RegisterStyle(string virtualBundlePath, string[] virtualScriptPath)
        {
            // Styles default to CssRewriteUrlTransform, which rewrites relative url() references
            // so they still resolve when served from the bundle path.
            RegisterStyle(virtualBundlePath, virtualScriptPath, new CssRewriteUrlTransform());
        }

        public static void RegisterStyle(string virtualBundlePath, string[] virtualScriptPath, params IItemTransform[] transforms)
        {
            StyleBundle bundle = new StyleBundle(virtualBundlePath);

            // An empty path array still registers an empty bundle.
            foreach (var item in virtualScriptPath)
            {
                bundle.Include(item, transforms);
            }

            BundleTable.Bundles.Add(bundle);
        }

        public static void RegisterStyle(string virtualBundlePath, string virtualScriptPath)
        {
            RegisterStyle(virtualBundlePath, new[]
            {
                virtualScriptPath
            });
        }

        public static void RegisterScript(string virtualBundlePath, string[] virtualScriptPath)
        {
            ScriptBundle bundle = new ScriptBundle(virtualBundlePath);

            foreach (var item in virtualScriptPath)
            {
                // Scripts are included without any item transforms.
                bundle.Include(item);
            }

            BundleTable.Bundles.Add(bundle);
        }

        public static void RegisterScript(string virtualBundlePath, string virtualScriptPath)
        {
            RegisterScript(virtualBundlePath, new[]
            {
                virtualScriptPath
            });
        }

        #endregion Methods
    }
}
