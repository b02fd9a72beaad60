// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;
using JALNOREL.Common.Resources;

namespace JALNOREL.Common.Plugins
{
    /// <summary>
    /// The plugins root ~/Modules/Plugins, or with a name one plugin's folder in it.
    /// </summary>
    public class PluginDirectoryResource : DirectoryResource
    {
        private readonly bool _isRoot;

        public PluginDirectoryResource()
            : base(PluginPath.PluginsRelativePaths[1])
        {
            _isRoot = true;
        }

        public PluginDirectoryResource(string pluginName)
            : base(pluginName)
        {
        }

        public override IEnumerable<string> RelativePaths
        {
            get { return _isRoot ? new[] { PluginPath.PluginsRelativePaths[0] } : PluginPath.PluginsRelativePaths; }
        }
    }
}
