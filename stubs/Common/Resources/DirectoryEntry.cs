// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALNOREL.Common.Resources
{
    /// <summary>
    /// A folder given by a path relative to a parent folder, e.g. "a/b" below the plugins root.
    /// </summary>
    public class DirectoryEntry : DirectoryResource
    {
        private readonly string[] _folders;

        public DirectoryEntry(DirectoryResource parent, string relativePath)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            var segments = ApplicationRoot.SplitSegments(relativePath);
            if (segments.Length == 0)
            {
                throw new ArgumentException("The relative path is empty.", "relativePath");
            }
            Parent = parent;
            Name = segments[segments.Length - 1];
            _folders = segments.Take(segments.Length - 1).ToArray();
        }

        public DirectoryResource Parent { get; private set; }

        public DateTime LastUpdateDate { get; set; }

        public override IEnumerable<string> RelativePaths
        {
            get { return Parent.RelativePaths.Concat(new[] { Parent.Name }).Concat(_folders).Where(n => !string.IsNullOrEmpty(n)); }
        }

        public override string BasePhysicalPath
        {
            get { return ResourcePath.CombinePhysical(Parent.PhysicalPath, _folders); }
        }

        public override string BaseVirtualPath
        {
            get { return ResourcePath.CombineVirtual(Parent.VirtualPath, _folders); }
        }

        /// <summary>
        /// Entries with the same Name (case ignored) are equal.
        /// </summary>
        public class DirectoryNameEqualityComparer : IEqualityComparer<DirectoryEntry>
        {
            public bool Equals(DirectoryEntry x, DirectoryEntry y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return string.Equals(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(DirectoryEntry obj)
            {
                return obj == null || obj.Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name);
            }
        }
    }
}
