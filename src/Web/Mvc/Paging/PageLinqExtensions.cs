/*
 * Slices a sequence into one page and wraps it with paging metadata in PagedList.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jalnorel.UI.Framework.Web.Mvc.Paging
{
    public static class PageLinqExtensions
    {
        /// <summary>
        /// Page numbers are 1-based; values below 1 become page 1.
        /// </summary>
        public static PagedList<T> ToPagedList<T>(this IQueryable<T> allItems, int pageIndex, int pageSize)
        {
            //parameter validation
            if (pageIndex < 1)
                pageIndex = 1;

            // E.g. page 3 with size 10 skips 20 items and takes the next 10.
            int itemIndex = (pageIndex - 1) * pageSize;
            var pageOfItems = allItems.Skip(itemIndex).Take(pageSize);
            // The total counts every item, not just the page, so page count can be derived.
            int totalItemCount = allItems.Count();

            return new PagedList<T>(pageOfItems, pageIndex, pageSize, totalItemCount);

        }


        /// <summary>
        /// Same paging for in-memory sequences; the source is enumerated both for the page and for
        /// the count.
        /// </summary>
        public static PagedList<T> ToPagedList<T>(this IEnumerable<T> allItems, int pageIndex, int pageSize)
        {
            //parameter validation
            if (pageIndex < 1)
                pageIndex = 1;

            int itemIndex = (pageIndex - 1) * pageSize;
            var pageOfItems = allItems.Skip(itemIndex).Take(pageSize);
            int totalItemCount = allItems.Count();

            return new PagedList<T>(pageOfItems, pageIndex, pageSize, totalItemCount);

        }
    }
}
