// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;

namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// A plugin's rendered HTML kept in the cache; it counts as expired once ExpireTime has passed.
    /// </summary>
    public class PagePluginCache
    {
        public DateTime ExpireTime { get; set; }

        public bool IsBeingPrepared { get; set; }

        public DateTime LastUpdateDate { get; set; }

        public int PageId { get; set; }

        public string Path { get; set; }

        public string OutputHtml { get; set; }
    }
}
