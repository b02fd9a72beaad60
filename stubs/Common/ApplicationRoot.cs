// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Hosting;

namespace JALNOREL.Common
{
    /// <summary>
    /// The application's root folder: the site folder when hosted by ASP.NET, otherwise the
    /// folder of the running program.
    /// </summary>
    internal static class ApplicationRoot
    {
        private static readonly char[] Separators = { '/', '\\' };

        public static string PhysicalPath
        {
            get
            {
                var root = HostingEnvironment.IsHosted ? HostingEnvironment.ApplicationPhysicalPath : null;
                if (string.IsNullOrEmpty(root))
                {
                    root = AppDomain.CurrentDomain.BaseDirectory;
                }
                return root;
            }
        }

        /// <summary>
        /// Splits a path into its folder and file names, dropping empty parts.
        /// </summary>
        public static string[] SplitSegments(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new string[0];
            }
            return path.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The segments of a rooted physical path below the application root, e.g.
        /// "/site/Themes/Blue/a.css" under "/site" gives [Themes, Blue, a.css].
        /// </summary>
        public static IEnumerable<string> SegmentsBelowRoot(string physicalPath)
        {
            var root = Path.GetFullPath(PhysicalPath).TrimEnd(Separators);
            var full = Path.GetFullPath(physicalPath);
            var comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (!full.StartsWith(root, comparison)
                || (full.Length > root.Length && full[root.Length] != Path.DirectorySeparatorChar && full[root.Length] != Path.AltDirectorySeparatorChar))
            {
                throw new ArgumentException(string.Format("The path '{0}' is not below the application root '{1}'.", physicalPath, root), "physicalPath");
            }
            return SplitSegments(full.Substring(root.Length)).ToList();
        }
    }
}
