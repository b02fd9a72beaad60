// Stand-in for Microsoft.AspNet.Web.Optimization (System.Web.Optimization), which is not served here: bundles render one tag per included file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    /// <summary>
    /// A transform of an included file's content. Bundles here render one tag per file and read no
    /// content, so no member is needed.
    /// </summary>
    public interface IItemTransform
    {
    }

    public class CssRewriteUrlTransform : IItemTransform
    {
    }

    /// <summary>
    /// A named list of files, each included once, in the order included. This stand-in renders
    /// the files one by one, so their transforms are not applied.
    /// </summary>
    public class Bundle
    {
        private readonly List<string> _files = new List<string>();

        public Bundle(string virtualPath)
        {
            if (string.IsNullOrEmpty(virtualPath))
            {
                throw new ArgumentNullException("virtualPath");
            }
            Path = virtualPath;
        }

        public string Path { get; private set; }

        public IEnumerable<string> Files
        {
            get { return _files.ToArray(); }
        }

        public virtual Bundle Include(string virtualPath, params IItemTransform[] transforms)
        {
            if (string.IsNullOrEmpty(virtualPath))
            {
                throw new ArgumentNullException("virtualPath");
            }
            if (!_files.Contains(virtualPath, StringComparer.OrdinalIgnoreCase))
            {
                _files.Add(virtualPath);
            }
            return this;
        }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath)
            : base(virtualPath)
        {
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath)
            : base(virtualPath)
        {
        }
    }

    /// <summary>
    /// Bundles by virtual path (case ignored). Adding one under a path in use replaces it.
    /// </summary>
    public class BundleCollection
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<string, Bundle> _bundles = new Dictionary<string, Bundle>(StringComparer.OrdinalIgnoreCase);

        public void Add(Bundle bundle)
        {
            if (bundle == null)
            {
                throw new ArgumentNullException("bundle");
            }
            lock (_syncRoot)
            {
                _bundles[bundle.Path] = bundle;
            }
        }

        /// <summary>
        /// Null when no bundle has this path.
        /// </summary>
        public Bundle GetBundleFor(string virtualPath)
        {
            if (virtualPath == null)
            {
                return null;
            }
            lock (_syncRoot)
            {
                Bundle bundle;
                return _bundles.TryGetValue(virtualPath, out bundle) ? bundle : null;
            }
        }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection BundleCollection = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return BundleCollection; }
        }
    }

    public static class Scripts
    {
        /// <summary>
        /// A script tag for each file of each bundle named; a path that is no bundle gives a tag
        /// for itself.
        /// </summary>
        public static IHtmlString Render(params string[] paths)
        {
            return BundleUrl.RenderTags(paths, "<script src=\"{0}\"></script>");
        }
    }

    public static class Styles
    {
        /// <summary>
        /// A stylesheet link for each file of each bundle named; a path that is no bundle gives a
        /// link for itself.
        /// </summary>
        public static IHtmlString Render(params string[] paths)
        {
            return BundleUrl.RenderTags(paths, "<link href=\"{0}\" rel=\"stylesheet\"/>");
        }
    }

    internal static class BundleUrl
    {
        /// <summary>
        /// "~/x" becomes the URL under the application path when hosted, else "/x".
        /// </summary>
        public static string Resolve(string virtualPath)
        {
            if (!virtualPath.StartsWith("~"))
            {
                return virtualPath;
            }
            if (HostingEnvironment.IsHosted)
            {
                return VirtualPathUtility.ToAbsolute(virtualPath);
            }
            return virtualPath.Substring(1);
        }

        public static IHtmlString RenderTags(IEnumerable<string> paths, string tagFormat)
        {
            var files = new List<string>();
            foreach (var path in paths ?? new string[0])
            {
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }
                var bundle = BundleTable.Bundles.GetBundleFor(path);
                var bundleFiles = bundle != null ? bundle.Files : new[] { path };
                foreach (var file in bundleFiles)
                {
                    if (!files.Contains(file, StringComparer.OrdinalIgnoreCase))
                    {
                        files.Add(file);
                    }
                }
            }
            var builder = new StringBuilder();
            foreach (var file in files)
            {
                builder.AppendFormat(tagFormat, HttpUtility.HtmlAttributeEncode(Resolve(file)));
                builder.Append("\r\n");
            }
            return new HtmlString(builder.ToString());
        }
    }
}
