using System.Collections.Generic;

namespace Jalnorel.UI.Framework.Web.Mvc.Paging
{
    /// <summary>
    /// One page of items together with its 1-based page index, the page size and the item count
    /// of the whole source.
    /// </summary>
    public class PagedList<T> : List<T>
    {
        public PagedList(IEnumerable<T> pageOfItems, int pageIndex, int pageSize, int totalItemCount)
        {
            AddRange(pageOfItems);
            CurrentPageIndex = pageIndex;
            PageSize = pageSize;
            TotalItemCount = totalItemCount;
        }

        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalItemCount { get; set; }
    }
}
