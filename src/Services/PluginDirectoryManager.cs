/*
 * Directory manager rooted at the plugin directory resource. Its parameterless GetDirectories
 * lists the top-level plugin folders.
 */
using System.Collections.Generic;
using JALNOREL.Common.Plugins;
using JALNOREL.Common.Resources;

namespace Jalnorel.UI.Framework.Services
{
    public class PluginDirectoryManager : DirectoryManager
    {
        public IEnumerable<DirectoryResource> GetDirectories()
        {
            return GetDirectories("");
        }

        protected override DirectoryResource GetRootDir()
        {
            return new PluginDirectoryResource();
        }
    }
}
