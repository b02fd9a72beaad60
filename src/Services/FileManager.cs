/*
 * FileManager resolves relative paths against a root directory that each subclass supplies through
 * GetRootDir. Relative paths are joined with the platform separator, wrapped in DirectoryEntry
 * objects under that root and checked with Exists. GetDirectories lists the non-hidden subfolders
 * of one such path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALNOREL.Common.Helper;
using JALNOREL.Common.Resources;


namespace Jalnorel.UI.Framework.Services
{
    public abstract class FileManager
    {
        public abstract string Type { get; }

        protected abstract DirectoryResource GetRootDir();

        public string GetRelativePath(string parentRelativePath, string name)
        {
            // For parent css and name x the result is css followed by the platform separator and
            // x; an empty parent returns the name alone.
            if (!string.IsNullOrEmpty(parentRelativePath))
            {
                return parentRelativePath + Path.DirectorySeparatorChar + name;
            }
            return name;
        }

        public virtual DirectoryResource GetDirectory(string relativePath)
        {
            var rootDirectory = GetRootDir();
            if (!string.IsNullOrEmpty(relativePath))
            {
                rootDirectory = new DirectoryEntry(rootDirectory, relativePath);
            }
            return rootDirectory;
        }

        public virtual IEnumerable<DirectoryResource> GetDirectories(string relativePath)
        {
            var directoryEntries = new List<DirectoryEntry>();
            DirectoryResource directory = GetDirectory(relativePath);
            // A missing directory yields an empty list rather than an error.
            if (directory.Exists())
            {
                foreach (var singleDirectory in FileHelper.EnumerateDirectoriesExludeHidden(directory.PhysicalPath))
                {
                    var directoryEntry = new DirectoryEntry(GetRootDir(), GetRelativePath(relativePath, singleDirectory.Name))
                    {
                        LastUpdateDate = singleDirectory.LastWriteTime
                    };
                    // Names that were already added are skipped, using the name-based comparer.
                    if (!directoryEntries.Contains(directoryEntry, new DirectoryEntry.DirectoryNameEqualityComparer()))
                    {
                        directoryEntries.Add(directoryEntry);
                    }
                }
            }
            return directoryEntries;
        }


        public virtual bool IsDirectoryExists(string parentRelativePath, string name)
        {
            // Each call builds a fresh entry from the root, so the answer reflects the disk at the
            // time of the call.
            DirectoryEntry directory = new DirectoryEntry(GetRootDir(), GetRelativePath(parentRelativePath, name));
            return directory.Exists();
        }
    }
}
