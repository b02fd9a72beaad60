// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALNOREL.Common.Helper;

namespace JALNOREL.Common.Resources
{
    /// <summary>
    /// A folder below the application root: root + RelativePaths + Name. The virtual path is
    /// "~/" + the same names joined with "/".
    /// </summary>
    public abstract class DirectoryResource
    {
        private IEnumerable<string> _relativePaths = new string[0];

        protected DirectoryResource()
        {
        }

        protected DirectoryResource(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// The folder names from the application root to the parent folder.
        /// </summary>
        public virtual IEnumerable<string> RelativePaths
        {
            get { return _relativePaths; }
        }

        /// <summary>
        /// The physical path of the parent folder.
        /// </summary>
        public virtual string BasePhysicalPath
        {
            get { return ResourcePath.CombinePhysical(ApplicationRoot.PhysicalPath, RelativePaths); }
        }

        /// <summary>
        /// The virtual path of the parent folder, e.g. "~/Modules/Plugins".
        /// </summary>
        public virtual string BaseVirtualPath
        {
            get { return ResourcePath.CombineVirtual("~/", RelativePaths); }
        }

        public virtual string PhysicalPath
        {
            get { return ResourcePath.CombinePhysical(BasePhysicalPath, new[] { Name }); }
        }

        public virtual string VirtualPath
        {
            get { return ResourcePath.CombineVirtual(BaseVirtualPath, new[] { Name }); }
        }

        public virtual bool Exists()
        {
            return Directory.Exists(PhysicalPath);
        }

        /// <summary>
        /// Takes the names of a physical path below the root: the last one becomes Name, the
        /// others become RelativePaths and are returned.
        /// </summary>
        public virtual IEnumerable<string> ParseObject(IEnumerable<string> relativePaths)
        {
            var paths = relativePaths.ToList();
            Name = paths.Last();
            _relativePaths = paths.Take(paths.Count - 1).ToArray();
            return _relativePaths;
        }
    }

    internal static class ResourcePath
    {
        public static string CombinePhysical(string basePath, IEnumerable<string> names)
        {
            var parts = new List<string> { basePath };
            parts.AddRange(names.Where(n => !string.IsNullOrEmpty(n)));
            return Path.Combine(parts.ToArray());
        }

        public static string CombineVirtual(string basePath, IEnumerable<string> names)
        {
            var path = basePath;
            foreach (var name in names.Where(n => !string.IsNullOrEmpty(n)))
            {
                path = UrlUtility.Combine(path, name.Replace('\\', '/'));
            }
            return path;
        }
    }
}
