// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.IO;

namespace JALNOREL.Common.Helper
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Deletes the folder with everything in it, read-only files too. A missing folder is
        /// not an error.
        /// </summary>
        public static void DeleteWithFiles(string path)
        {
            var directory = new DirectoryInfo(path);
            if (!directory.Exists)
            {
                return;
            }
            foreach (var file in directory.GetFiles("*", SearchOption.AllDirectories))
            {
                if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    file.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
            directory.Delete(true);
        }
    }
}
