// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.IO;

namespace JALNOREL.Common.Resources
{
    /// <summary>
    /// A file below the application root: root + RelativePaths + Name, with the path rules of a
    /// folder.
    /// </summary>
    public abstract class FileResource : DirectoryResource
    {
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

        public override bool Exists()
        {
            return File.Exists(PhysicalPath);
        }
    }
}
