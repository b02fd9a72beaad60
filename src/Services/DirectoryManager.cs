/*
 * Base class for browsing a directory tree below a root resource that the subclass supplies.
 * Relative paths are joined with the platform separator and wrapped in DirectoryEntry objects
 * under that root. GetDirectories lists the immediate non-hidden subfolders of a relative path,
 * skipping names the name comparer treats as equal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALNOREL.Common.Exceptions;
using JALNOREL.Common.Helper;
using JALNOREL.Common.Resources;

namespace Jalnorel.UI.Framework.Services
{
    public abstract class DirectoryManager
    {
        protected abstract DirectoryResource GetRootDir();

        public string GetRelativePath(string parentRelativePath, string name)
        {
            // An empty parent yields the name alone. For example, ("", "a") gives "a", and ("a",
            // "b") gives "a\b" on Windows.
            if (!String.IsNullOrEmpty(parentRelativePath))
            {
                return parentRelativePath + Path.DirectorySeparatorChar + name;
            }
            return name;
        }

        public virtual DirectoryResource GetDirectory(string relativePath)
        {
            DirectoryResource dir = GetRootDir();
            // A null or empty path returns the root itself.
            if (!string.IsNullOrEmpty(relativePath))
                dir = new DirectoryEntry(dir, relativePath);
            return dir;
        }

        public virtual IEnumerable<DirectoryResource> GetDirectories(string relativePath)
        {
            var dirs = new List<DirectoryEntry>();
            var parentDir = GetDirectory(relativePath);
            // A missing parent yields an empty list rather than an error.
            if (parentDir.Exists())
            {

                foreach (DirectoryInfo dir in FileHelper.EnumerateDirectoriesExludeHidden(parentDir.PhysicalPath))
                {
                    var dirEntry = new DirectoryEntry(GetRootDir(), GetRelativePath(relativePath, dir.Name))
                    {
                        LastUpdateDate = dir.LastWriteTime
                    };
                    // On equal names, the first entry enumerated is kept.
                    if (!dirs.Contains(dirEntry, new DirectoryEntry.DirectoryNameEqualityComparer()))
                        dirs.Add(dirEntry);
                }
            }
            return dirs;
        }

        public virtual bool IsDirectoryExists(string parentRelativePath, string name)
        {
            var dir = new DirectoryEntry(GetRootDir(), GetRelativePath(parentRelativePath, name));

            return dir.Exists();
        }
    }

}
