// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JALNOREL.Common.Resources
{
    /// <summary>
    /// A file below the application root: root + RelativePaths + Name.
    /// </summary>
    public abstract class FileResource
    {
        private IEnumerable<string> _relativePaths = new string[0];

        protected FileResource()
        {
        }

        /// <summary>
        /// A rooted path is taken apart with ParseObject (its names below the application root);
        /// anything else is the file name.
        /// </summary>
        protected FileResource(string physicalPathOrName)
        {
            if (!string.IsNullOrEmpty(physicalPathOrName) && Path.IsPathRooted(physicalPathOrName))
            {
                ParseObject(ApplicationRoot.SegmentsBelowRoot(physicalPathOrName));
            }
            else
            {
                Name = physicalPathOrName;
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// The folder names from the application root to the folder of the file.
        /// </summary>
        public virtual IEnumerable<string> RelativePaths
        {
            get { return _relativePaths; }
        }

        public virtual string BasePhysicalPath
        {
            get { return ResourcePath.CombinePhysical(ApplicationRoot.PhysicalPath, RelativePaths); }
        }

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
            return File.Exists(PhysicalPath);
        }

        /// <summary>
        /// Strips the last name (the file's own), sets Name to it and returns the rest, which
        /// also become RelativePaths.
        /// </summary>
        public virtual IEnumerable<string> ParseObject(IEnumerable<string> relativePaths)
        {
            var paths = relativePaths.ToList();
            Name = paths.Last();
            _relativePaths = paths.Take(paths.Count - 1).ToArray();
            return _relativePaths;
        }
    }
}
