// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;
using System.IO;
using JALNOREL.Common.Resources;

namespace JALNOREL.Common.Plugins
{
    /// <summary>
    /// A plugin's folder, ~/Modules/Plugins/&lt;PluginName&gt;.
    /// </summary>
    public class PluginPath : DirectoryResource
    {
        internal static readonly string[] PluginsRelativePaths = { "Modules", "Plugins" };

        public PluginPath(string pluginName)
            : base(pluginName)
        {
        }

        /// <summary>
        /// The physical path of ~/Modules/Plugins.
        /// </summary>
        public static string BaseDirectory
        {
            get { return Path.Combine(ApplicationRoot.PhysicalPath, PluginsRelativePaths[0], PluginsRelativePaths[1]); }
        }

        public override IEnumerable<string> RelativePaths
        {
            get { return PluginsRelativePaths; }
        }
    }
}
