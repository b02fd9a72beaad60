/*
 * PluginItemManager roots FileManager at the folder of one named plugin, so every relative path it
 * builds is resolved inside that plugin's directory.
 */
using JALNOREL.Common.Plugins;
using JALNOREL.Common.Resources;


namespace Jalnorel.UI.Framework.Services
{
    public class PluginItemManager : FileManager
    {
        public PluginItemManager(string pluginName)
        {
            PluginName = pluginName;
        }

        public override string Type
        {
            get { return ""; }
        }
        public string PluginName { get; set; }

        protected override DirectoryResource GetRootDir()
        {
            return new PluginDirectoryResource(PluginName);
        }
    }
}
