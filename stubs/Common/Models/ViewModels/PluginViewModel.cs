// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System.Collections.Generic;

namespace JALNOREL.Common.Models.ViewModels
{
    public class PluginViewModel
    {
        public PluginViewModel()
        {
            PluginProperty = new List<PagePluginPropertyViewModel>();
        }

        public string CmsVersion { get; set; }

        public string Version { get; set; }

        public string PluginName { get; set; }

        public string Namespace { get; set; }

        public List<PagePluginPropertyViewModel> PluginProperty { get; set; }
    }
}
