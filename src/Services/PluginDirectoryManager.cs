using System.Collections.Generic;
using JALNOREL.Common.Plugins;
using JALNOREL.Common.Resources;

namespace Jalnorel.UI.Framework.Services
{
    public class PluginDirectoryManager : DirectoryManager
    {
        public IEnumerable<DirectoryResource> GetDirectories()
        {
            var dir = (PluginDirectoryResource)GetRootDir();
            return GetDirectories("");
        }

        protected override DirectoryResource GetRootDir()
        {
            return new PluginDirectoryResource();
        }
    }
}
