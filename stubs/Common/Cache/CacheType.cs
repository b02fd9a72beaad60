// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
namespace JALNOREL.Common.Cache
{
    public enum CacheType
    {
        /// <summary>
        /// Kept in process memory for the life of the application.
        /// </summary>
        MemoryCache,

        /// <summary>
        /// Kept in HttpContext.Items for one request.
        /// </summary>
        ContextCache,

        /// <summary>
        /// A Memcached server in the maker's library; this stand-in keeps it in process memory.
        /// </summary>
        MemCached
    }
}
