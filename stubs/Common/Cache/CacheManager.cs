// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Web;
using JALNOREL.Common.Models.ViewModels;

namespace JALNOREL.Common.Cache
{
    /// <summary>
    /// Data cache. With DataCacheOption ContextCache the entries live in the current request's
    /// HttpContext.Items (none are kept outside a request); otherwise in process memory. An entry
    /// lives DataCacheDuration seconds when that is set.
    /// </summary>
    public class CacheManager
    {
        private static readonly CacheManager Instance = new CacheManager();
        private static readonly ConcurrentDictionary<string, object> MemoryStore = new ConcurrentDictionary<string, object>();
        private const string ContextStoreKey = "__JALNOREL.CacheManager";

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
        /// Seconds an entry lives; null keeps it until it is replaced.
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
        /// The stored entry even when its own ExpireTime has passed; null for a missing key or
        /// one whose DataCacheDuration has run out.
        /// </summary>
        public T GetWithoutSesionControl<T>(string key) where T : class
        {
            if (key == null)
            {
                return null;
            }
            var entry = Store[key] as Entry;
            if (entry == null || entry.Until < DateTime.Now)
            {
                return null;
            }
            return entry.Value as T;
        }

        /// <summary>
        /// Stores the entry under key, replacing what was there. A null value removes the key.
        /// </summary>
        public void SetPersistent(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (value == null)
            {
                Store.Remove(key);
            }
            else
            {
                Store[key] = new Entry
                {
                    Value = value,
                    Until = DataCacheDuration.HasValue ? DateTime.Now.AddSeconds(DataCacheDuration.Value) : DateTime.MaxValue
                };
            }
        }

        private static IDictionary Store
        {
            get
            {
                if (DataCacheOption != CacheType.ContextCache)
                {
                    return MemoryStore;
                }
                var context = HttpContext.Current;
                if (context == null)
                {
                    return new Hashtable();
                }
                var store = context.Items[ContextStoreKey] as IDictionary;
                if (store == null)
                {
                    context.Items[ContextStoreKey] = store = new Hashtable();
                }
                return store;
            }
        }

        private static bool IsExpired(object value)
        {
            var pagePluginCache = value as PagePluginCache;
            return pagePluginCache != null && pagePluginCache.ExpireTime < DateTime.Now;
        }

        private class Entry
        {
            public object Value { get; set; }

            public DateTime Until { get; set; }
        }
    }
}
