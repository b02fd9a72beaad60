// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
namespace JALNOREL.Common.Helper
{
    public static class UrlUtility
    {
        /// <summary>
        /// Joins two virtual paths with one "/": "~/a/" and "/b.js" give "~/a/b.js".
        /// </summary>
        public static string Combine(string basePath, string relativePath)
        {
            if (string.IsNullOrEmpty(basePath))
            {
                return relativePath;
            }
            if (string.IsNullOrEmpty(relativePath))
            {
                return basePath;
            }
            return basePath.TrimEnd('/') + "/" + relativePath.TrimStart('/');
        }
    }
}
