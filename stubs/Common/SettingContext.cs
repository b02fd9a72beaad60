// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.Collections.Generic;
using System.IO;
using JALNOREL.Common.Cache;
using JALNOREL.Common.Exceptions;
using Newtonsoft.Json;

namespace JALNOREL.Common
{
    /// <summary>
    /// The site's settings, read once from App_Data/settings.json under the application root.
    /// The start fills DefaultSiteLanguageId and GuestUserId in afterwards.
    /// </summary>
    public class SettingContext
    {
        private static readonly object SyncRoot = new object();
        private static volatile SettingContext _current;

        public SettingContext()
        {
            Domains = new List<DomainSettings>();
        }

        public static SettingContext Current
        {
            get
            {
                if (_current == null)
                {
                    lock (SyncRoot)
                    {
                        if (_current == null)
                        {
                            _current = Load(SettingsFilePath);
                        }
                    }
                }
                return _current;
            }
        }

        private static string SettingsFilePath
        {
            get { return Path.Combine(ApplicationRoot.PhysicalPath, "App_Data", "settings.json"); }
        }

        public string DefaultLanguage { get; set; }

        public Guid DefaultSiteLanguageId { get; set; }

        public string AnonymousUsername { get; set; }

        public Guid GuestUserId { get; set; }

        /// <summary>
        /// Null when the file has no "Cache" section.
        /// </summary>
        public CacheSettings Cache { get; set; }

        public List<DomainSettings> Domains { get; set; }

        private static SettingContext Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new JalnorelException(string.Format("Settings file not found: {0}", path));
            }
            var settings = JsonConvert.DeserializeObject<SettingContext>(File.ReadAllText(path));
            if (settings == null)
            {
                throw new JalnorelException(string.Format("Settings file is empty: {0}", path));
            }
            if (settings.Domains == null)
            {
                settings.Domains = new List<DomainSettings>();
            }
            return settings;
        }
    }

    public class CacheSettings
    {
        /// <summary>
        /// Null when not configured; the start then falls back to ContextCache.
        /// </summary>
        public CacheType? CacheType { get; set; }

        public MemCachedSettings MemCached { get; set; }

        /// <summary>
        /// Null when not configured.
        /// </summary>
        public int? Duration { get; set; }
    }

    public class MemCachedSettings
    {
        public string Server { get; set; }

        public int Port { get; set; }

        public string ApplicationName { get; set; }
    }

    public class DomainSettings
    {
        public DomainSettings()
        {
            Aliases = new List<string>();
        }

        public string Url { get; set; }

        public List<string> Aliases { get; set; }
    }
}
