/*
 * An empty marker type that anchors the fluent style extension methods.
 */
namespace Jalnorel.UI.Framework.Web.Mvc.WebResourceLoader
{
    #region Base
    public class WebResourceStyleBuilder { }
    #endregion
}
