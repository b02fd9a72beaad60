/*
 * Names the two input kinds for a page index box: a text box or a drop-down list.
 */
namespace Jalnorel.UI.Framework.Web.Mvc.Paging
{
    public enum PageIndexBoxType
    {
        TextBox,
        DropDownList
    }
}
