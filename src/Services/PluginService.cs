/*
 * PluginService keeps a process-wide registry of plugin.json descriptors, one per plugin folder,
 * and builds view models from it. The registry is a static list that each constructor rebuilds by
 * scanning the plugin directories. Instance creates the first service under a lock, and ReLoad
 * replaces that service with a freshly built one. Select merges a plugin's descriptor defaults
 * with the property values stored for a page plugin, and reads a cache first for authenticated
 * requests. Save writes a view model back over a plugin's plugin.json.
 */
using JALNOREL.Common;
using JALNOREL.Common.Cache;
using JALNOREL.Common.Exceptions;
using JALNOREL.Common.Models;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Plugins;
using JALNOREL.Common.Runtime.Serialization;
using JALNORELServiceLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PluginInfo = JALNOREL.Common.Models.ViewModels.PluginInfo;


namespace Jalnorel.UI.Framework.Services
{
    public class PluginService
    {
        public static string PluginInfoFileName = "plugin.json";
        public static string PluginBinFolderName = "bin";
        public static string PluginTempFolderName = "Temp";


        /// <summary>
        /// Volatile so that readers on other threads see the newest list that Init assigns.
        /// </summary>
        private static volatile List<PluginInfo> Plugins = new List<PluginInfo>();
        private static readonly object LockObj = new object();


        private static volatile PluginService _service;

        /// <summary>
        /// Each construction builds a new shared list and puts it in place of the old one whole,
        /// so creating any instance rebuilds the registry that the current singleton also reads.
        /// </summary>
        public PluginService()
        {
            Init();
        }

        private void Init()
        {
            var plugins = new List<PluginInfo>();
            PluginDirectoryManager pluginDirectoryManager = new PluginDirectoryManager();
            var directories =
                pluginDirectoryManager.GetDirectories();
            // The bin and Temp folders under the plugins root are not plugins; the name comparison
            // is case-sensitive.
            foreach (var directory in directories.Where(x => (x.Name != PluginBinFolderName && x.Name != PluginTempFolderName)))
            {
                // Get throws if a listed directory has no plugin path, which stops the whole
                // rebuild. A null result means there is no usable plugin.json, and that folder is
                // left out.
                PluginInfo info = Get(directory.Name);
                if (info != null)
                {
                    plugins.Add(info);
                }
            }
            // The new list is assigned only after the scan finishes, so readers never see a
            // half-built registry.
            Plugins = plugins;
        }

        public static PluginService Instance
        {
            get
            {
                // Double-checked locking: the volatile field lets the unlocked first check skip
                // the lock once a service exists.
                if (_service == null)
                {
                    lock (LockObj)
                    {
                        if (_service == null)
                        {
                            _service = new PluginService();
                        }
                    }
                }
                return _service;
            }
        }

        public void ReLoad()
        {
            // Assigned without the lock; the new constructor has already rebuilt the shared list
            // before this assignment happens.
            _service = new PluginService();
        }

        public List<PluginViewModel> SelectAll()
        {
            return Plugins.Select(pluginInfo => new PluginViewModel
            {
                CmsVersion = pluginInfo.CmsVersion,
                Version = pluginInfo.Version,
                PluginName = pluginInfo.PluginName,
                Namespace = pluginInfo.Namespace
            }).ToList();
        }

        private static PluginInfo Get(string pluginName)
        {
            var pluginDir = new PluginPath(pluginName);
            if (!pluginDir.Exists())
            {
                throw new JalnorelException($"Plugin bulunamadı.Plugin adı:{pluginName}");
            }
            var pluginInfoPath = GetPluginInfoPath(pluginName);
            // A plugin folder without plugin.json returns null rather than throwing.
            if (!File.Exists(pluginInfoPath.PhysicalPath))
            {
                return null;
            }
            PluginInfo pluginInfo = null;
            try
            {
                // Unreadable or malformed JSON is swallowed and also leads to a null result.
                pluginInfo = JsonSerializationHelper.DeserializeFile<PluginInfo>(pluginInfoPath.PhysicalPath);
            }
            catch (Exception)
            {
            }

            return pluginInfo;
        }

        public PluginViewModel Select(PagePluginViewModel pagePlugin)
        {
            var context = Page_Context.Current;
            PageViewModel page = new PageViewModel();
            bool isAuthenticated = false;

            // Without a current page, the empty PageViewModel supplies the default Id and the
            // request is treated as anonymous.
            if (context.Page != null)
            {
                page = context.Page.PageModel;
                isAuthenticated = context.IsAuthenticated;
            }

            var cacheKey = $"{pagePlugin.PluginName}_{page.Id}";
            // Example: plugin Gallery on page 12 uses the key Gallery_12. Anonymous requests skip
            // the cache and always rebuild the model.
            var pluginModel = isAuthenticated ? CacheManager.GetInstance().Get<PluginViewModel>(cacheKey) : null;
            if (pluginModel == null)
            {
                // Stored values are fetched through the page manager service by the page plugin's
                // own Id.
                var values = ServiceHelper<IPageManagerService>.Use(s => s.GetPagePluginProperty(pagePlugin.Id));
                // Throws InvalidOperationException when the plugin is not in the registry, for
                // instance when its folder has no plugin.json.
                var pluginInfo = Plugins.First(i => i.PluginName == pagePlugin.PluginName);
                pluginModel = new PluginViewModel
                {
                    CmsVersion = pluginInfo.CmsVersion,
                    Version = pluginInfo.Version,
                    PluginName = pluginInfo.PluginName,
                    Namespace = pluginInfo.Namespace
                };
                var properties = new List<Property>();
                // A descriptor without properties adds none.
                if (pluginInfo.Properties != null)
                    properties = pluginInfo.Properties;
                foreach (var property in properties)
                {
                    var item = values.FirstOrDefault(i => i.Key == property.Key);
                    if (item != null)
                    {
                        // A stored value takes precedence over the plugin.json default, which is
                        // used only when the stored value is null. StringValue always mirrors Value.
                        item.StringValue = item.Value = item.Value ?? property.Value;
                        item.Type = property.Type;
                        item.Key = property.Key;
                        item.Name = property.Name;
                    }
                    else
                    {
                        // When there is no stored value, the descriptor's default becomes both
                        // Value and StringValue.
                        item = new PagePluginPropertyViewModel
                        {
                            Name = property.Name,
                            Key = property.Key,
                            Type = property.Type,
                            Value = property.Value,
                            StringValue = property.Value
                        };
                    }
                    pluginModel.PluginProperty.Add(item);
                }
            }
            // Applied again even to a cached model, so the returned name always matches the
            // request.
            pluginModel.PluginName = pagePlugin.PluginName;
            return pluginModel;
        }


        public static void Save(PluginViewModel moduleInfo)
        {
            PluginItemPath pluginInfoPath = GetPluginInfoPath(moduleInfo.PluginName);
            // Overwrites the whole file with the view model's JSON; the in-memory registry does
            // not change until it is rebuilt.
            File.WriteAllText(pluginInfoPath.PhysicalPath, Newtonsoft.Json.JsonConvert.SerializeObject(moduleInfo));
        }

        private static PluginItemPath GetPluginInfoPath(string pluginName)
        {
            return new PluginItemPath(pluginName, PluginInfoFileName);
        }


        public List<PagePluginPropertyViewModel> GetProperties(PagePluginViewModel pagePlugin)
        {
            // Runs the full Select, including the cache lookup and the service call.
            return Select(pagePlugin).PluginProperty;
        }

        public PluginViewModel SelectByPluginName(string pluginName)
        {
            // Returns null for an unknown name, unlike GetByName.
            return Plugins.Where(i => i.PluginName == pluginName)
                 .Select(pluginInfo => new PluginViewModel
                 {
                     CmsVersion = pluginInfo.CmsVersion,
                     Version = pluginInfo.Version,
                     PluginName = pluginInfo.PluginName,
                     Namespace = pluginInfo.Namespace
                 }).FirstOrDefault();
        }

        internal List<PluginInfo> GetAll()
        {
            // Hands out the shared list itself, not a copy.
            return Plugins;
        }

        internal PluginInfo GetByName(string pluginName)
        {
            // Throws InvalidOperationException when no plugin has this name.
            return Plugins.First(i => i.PluginName == pluginName);
        }
    }
}
