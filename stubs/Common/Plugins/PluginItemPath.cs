// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;
using System.Linq;
using JALNOREL.Common.Resources;

namespace JALNOREL.Common.Plugins
{
    /// <summary>
    /// A file in a plugin's folder, e.g. ~/Modules/Plugins/Blog/plugin.json.
    /// </summary>
    public class PluginItemPath : FileResource
    {
        public PluginItemPath(string pluginName, string fileName)
        {
            PluginName = pluginName;
            Name = fileName;
        }

        public string PluginName { get; private set; }

        public override IEnumerable<string> RelativePaths
        {
            get { return PluginPath.PluginsRelativePaths.Concat(new[] { PluginName }); }
        }
    }
}
