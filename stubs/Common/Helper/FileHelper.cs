// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JALNOREL.Common.Helper
{
    public static class FileHelper
    {
        public static string ReadAsString(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// The sub-folders of path, leaving out hidden ones (Hidden attribute or a name starting
        /// with ".").
        /// </summary>
        public static IEnumerable<DirectoryInfo> EnumerateDirectoriesExludeHidden(string path)
        {
            return new DirectoryInfo(path).EnumerateDirectories()
                .Where(d => (d.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && !d.Name.StartsWith("."));
        }
    }
}
