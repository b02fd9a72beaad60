namespace Jalnorel.UI.Framework.Common.Runtime
{
    /// <summary>
    /// The physical root folder of the CMS site.
    /// </summary>
    public interface IBaseDir
    {
        string CmsPhysicalPath { get; }
    }
}
