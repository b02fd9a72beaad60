// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// What the editor overlay around a plugin's output shows.
    /// </summary>
    public class ProcessForPenViewModel
    {
        public int PagePluginId { get; set; }

        public string PluginName { get; set; }

        public string PluginVirtualPath { get; set; }

        public int OutputDuration { get; set; }

        public string Controller { get; set; }

        public string Action { get; set; }

        public bool IsSuccessful { get; set; }

        public PagePluginCache PagePluginCache { get; set; }

        public string RenderingDuration { get; set; }
    }
}
