using JALNOREL.Common.Models.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Jalnorel.UI.Framework.Utilities
{
    public class PageUtility
    {

        /// <summary>
        /// A site is a cached page with no parent page.
        /// </summary>
        public static List<PageViewModel> GetAllSites()
        {
            return GetAllPages(x => !x.ParentPageId.HasValue);
        }

        /// <summary>
        /// Return a list of Pages
        /// </summary>
        /// <param name="expression">I can use some filtering</param>
        /// <returns>list of pages</returns>
        public static List<PageViewModel> GetAllPages(System.Func<PageViewModel, bool> expression = null)
        {
            var pages = new List<PageViewModel>();
            // When there is no current HttpContext, the exception is swallowed and the empty list
            // is returned, as it is when the cache has no "ALL_PAGES" entry.
            try
            {
                pages = HttpContext.Current.Cache["ALL_PAGES"] as List<PageViewModel> ?? pages;
            }
            catch (System.Exception)
            {
            }

            // Without a filter, or with nothing cached, the cached list (or the empty one) is
            // returned as is.
            if (expression == null || pages == null) return pages;
            return pages.Where(expression).ToList();
        }
    }

}
