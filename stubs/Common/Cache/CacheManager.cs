// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections.Concurrent;
using JALNOREL.Common.Models.ViewModels;

namespace JALNOREL.Common.Cache
{
    /// <summary>
    /// Data cache. The persistent entries that src reads and writes live in process memory, so
    /// they outlast the request whatever DataCacheOption says.
    /// </summary>
    public class CacheManager
    {
        private static readonly CacheManager Instance = new CacheManager();
        private static readonly ConcurrentDictionary<string, object> MemoryStore = new ConcurrentDictionary<string, object>();

        static CacheManager()
        {
            DataCacheOption = CacheType.MemoryCache;
        }

        private CacheManager()
        {
        }

        public static CacheType? DataCacheOption { get; set; }

        public static string MemCachedServer { get; set; }

        public static int MemcachedServerPort { get; set; }

        public static string MemcachedPoolName { get; set; }

        /// <summary>
        /// Configured duration; SetPersistent entries do not expire by it.
        /// </summary>
        public static int? DataCacheDuration { get; set; }

        public static CacheManager GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Null for a missing key, for an entry of another type, or for an expired entry (a
        /// PagePluginCache whose ExpireTime has passed).
        /// </summary>
        public T Get<T>(string key) where T : class
        {
            var value = GetWithoutSesionControl<T>(key);
            if (value != null && IsExpired(value))
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// The stored entry even when it has expired; null for a missing key.
        /// </summary>
        public T GetWithoutSesionControl<T>(string key) where T : class
        {
            if (key == null)
            {
                return null;
            }
            object value;
            MemoryStore.TryGetValue(key, out value);
            return value as T;
        }

        /// <summary>
        /// Stores the entry under key without an expiry of its own, replacing what was there.
        /// A null value removes the key.
        /// </summary>
        public void SetPersistent(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (value == null)
            {
                object removed;
                MemoryStore.TryRemove(key, out removed);
            }
            else
            {
                MemoryStore[key] = value;
            }
        }

        private static bool IsExpired(object value)
        {
            var pagePluginCache = value as PagePluginCache;
            return pagePluginCache != null && pagePluginCache.ExpireTime < DateTime.Now;
        }
    }
}
