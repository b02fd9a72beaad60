// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;

namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// A plugin's plugin.json, as read with Newtonsoft.Json.
    /// </summary>
    public class PluginInfo
    {
        public string PluginName { get; set; }

        public string Namespace { get; set; }

        public string Version { get; set; }

        public string CmsVersion { get; set; }

        public List<Property> Properties { get; set; }

        public Menu Menu { get; set; }
    }
}
