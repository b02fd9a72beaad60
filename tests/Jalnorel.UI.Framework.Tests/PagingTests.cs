/*
 * These tests check paging over IQueryable and IEnumerable with ToPagedList, and the lookup of a
 * Kendo filter value through nested composite filters. Pages are numbered from 1, a page number
 * below 1 is clamped to 1, and TotalItemCount always counts the whole source.
 */
using System.Collections.Generic;
using System.Linq;
using Jalnorel.UI.Framework.Helper;
using Jalnorel.UI.Framework.Web.Mvc.Paging;
using Kendo.Mvc;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class PagingTests
    {
        [Fact]
        public void QueryablePageHoldsItsItemsAndTheTotalCount()
        {
            // Page 2 with size 10 over 1..25 skips 10 items and takes 10, so it gives 11..20,
            // while the total stays 25.
            var page = Enumerable.Range(1, 25).AsQueryable().ToPagedList(2, 10);

            Assert.Equal(Enumerable.Range(11, 10), page);
            Assert.Equal(2, page.CurrentPageIndex);
            Assert.Equal(10, page.PageSize);
            Assert.Equal(25, page.TotalItemCount);
        }

        [Fact]
        public void PageBelowOneIsTheFirstAndAPagePastTheEndIsEmpty()
        {
            IEnumerable<int> items = new List<int> { 1, 2, 3, 4, 5 };

            // Page 0 is clamped to page 1, so it gives the first two items and reports
            // CurrentPageIndex 1.
            var first = items.ToPagedList(0, 2);
            Assert.Equal(new[] { 1, 2 }, first);
            Assert.Equal(1, first.CurrentPageIndex);
            Assert.Equal(1, Enumerable.Range(1, 5).AsQueryable().ToPagedList(-3, 2).CurrentPageIndex);

            // Page 3 with size 2 skips 4 of the 5 items and leaves [5]. Page 4 skips 6 and is
            // empty, yet TotalItemCount is still 5.
            var last = items.ToPagedList(3, 2);
            Assert.Equal(new[] { 5 }, last);
            var past = items.ToPagedList(4, 2);
            Assert.Empty(past);
            Assert.Equal(5, past.TotalItemCount);
        }

        [Fact]
        public void KendoFilterValueIsFoundInNestedCompositeFiltersAndTheLastMatchWins()
        {
            var filters = new List<IFilterDescriptor>
            {
                new FilterDescriptor { Member = "Title", Value = "first" },
                new FilterDescriptor { Member = "Slug", Value = null },
                new CompositeFilterDescriptor
                {
                    FilterDescriptors = new List<IFilterDescriptor>
                    {
                        new FilterDescriptor { Member = "Id", Value = 7 },
                        new CompositeFilterDescriptor { FilterDescriptors = { new FilterDescriptor { Member = "Title", Value = "nested" } } }
                    }
                }
            };

            // "Title" matches both at the top and inside a nested composite. The nested "nested"
            // is the later match and wins.
            Assert.Equal("nested", filters.GetFilterValue("Title"));
            // A non-string value comes back as its string form, so 7 gives "7".
            Assert.Equal("7", filters.GetFilterValue("Id"));
            // A matching filter with a null value gives "", the same as an empty list gives.
            Assert.Equal("", filters.GetFilterValue("Slug"));
            Assert.Equal("", new List<IFilterDescriptor>().GetFilterValue("Title"));
        }
    }
}
