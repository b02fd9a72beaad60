/*
 * Internal byte-backed kinds of pager item: first, next, previous, last, more, and numeric page.
 */
namespace Jalnorel.UI.Framework.Web.Mvc.Paging
{
    internal enum PagerItemType : byte
    {
        FirstPage,
        NextPage,
        PrevPage,
        LastPage,
        MorePage,
        NumericPage,
    }
}
