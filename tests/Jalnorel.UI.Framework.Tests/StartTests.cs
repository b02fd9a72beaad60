/*
 * Tests the startup steps against a fake HttpContext. It covers loading settings and running
 * application initialization, keeping cache entries per request or for a set time, saving the
 * plugin registry and reloading it, and setting up plugin folders so their libraries are copied
 * into a bin folder. Settings, the cache manager and the dependency resolver are static and shared
 * by all tests, so a test that changes them puts the values back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using JALNOREL.Common;
using JALNOREL.Common.Cache;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Plugins;
using Jalnorel.Sdk;
using Jalnorel.UI.Framework.Initialize;
using Jalnorel.UI.Framework.Repository;
using Jalnorel.UI.Framework.Services;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Installs a fresh HttpContext for site-a.test. Calling it again acts as a new request,
        /// which drops anything kept in the request-scoped cache.
        /// </summary>
        private static void NewRequest()
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://site-a.test/", ""), new HttpResponse(new StringWriter()));
        }

        [Fact]
        public void SettingsStepSetsLanguageCreatesTheGuestOnceAndAppliesCacheSettings()
        {
            NewRequest();
            // Only IUserRepository resolves, to a new UserRepository. Every other type gives null,
            // and every request for many services gives an empty array.
            DependencyResolver.SetResolver(t => t == typeof(IUserRepository) ? new UserRepository() : null, t => new object[0]);

            // With CacheType cleared, the asserts below expect initialization to choose
            // ContextCache with a 60-second duration.
            SettingContext.Current.Cache.CacheType = null;
            // Both steps run twice to check that they can be repeated, for example by creating the
            // guest user only once.
            for (var start = 0; start < 2; start++)
            {
                SettingItialize.Initialize();
                ApplicationInitialization.Execute();
            }

            // Exactly one row whose Slug is guest proves that the second run did not add a
            // duplicate guest.
            Assert.Single(TalnovioObject.Query("User").Column("Slug").Where("Slug", "guest").ToList<User>());
            Assert.Equal(new UserRepository().SelectUserByUserName("guest").Id, SettingContext.Current.GuestUserId);
            Assert.Equal(new Guid("5d0e8f59-2d3a-4c41-9a57-0c1b0f0a1001"), SettingContext.Current.DefaultSiteLanguageId);
            Assert.Equal(CacheType.ContextCache, CacheManager.DataCacheOption);
            Assert.Equal(60, CacheManager.DataCacheDuration);
            // The same settings object must also be stored in application state under Settings.
            Assert.Same(SettingContext.Current, HttpContext.Current.Application["Settings"]);
        }

        [Fact]
        public void CacheSettingsKeepEntriesForTheRequestOrForTheDuration()
        {
            NewRequest();
            DependencyResolver.SetResolver(t => t == typeof(IUserRepository) ? new UserRepository() : null, t => new object[0]);
            // The cache settings are shared, so the finally block restores MemoryCache with 60
            // seconds on both them and CacheManager for later tests.
            var cache = SettingContext.Current.Cache;
            try
            {
                cache.CacheType = null;
                SettingItialize.Initialize();
                ApplicationInitialization.Execute();
                CacheManager.GetInstance().SetPersistent("request", "kept");
                Assert.Equal("kept", CacheManager.GetInstance().Get<string>("request"));
                // A new HttpContext starts a new request, and with the context cache the entry
                // stored earlier is gone.
                NewRequest();
                Assert.Null(CacheManager.GetInstance().Get<string>("request"));

                cache.CacheType = CacheType.MemoryCache;
                cache.Duration = 1;
                SettingItialize.Initialize();
                ApplicationInitialization.Execute();
                CacheManager.GetInstance().SetPersistent("duration", "kept");
                NewRequest();
                // The memory cache keeps entries across requests, so with Duration set to 1 the
                // entry is still there after the new request.
                Assert.Equal("kept", CacheManager.GetInstance().GetWithoutSesionControl<string>("duration"));
                // After a 1100 ms sleep the entry is past its one-second duration and reads back
                // as null.
                System.Threading.Thread.Sleep(1100);
                Assert.Null(CacheManager.GetInstance().GetWithoutSesionControl<string>("duration"));
            }
            finally
            {
                cache.CacheType = CacheType.MemoryCache;
                cache.Duration = 60;
                CacheManager.DataCacheOption = CacheType.MemoryCache;
                CacheManager.DataCacheDuration = 60;
            }
        }

        [Fact]
        public void SavedPluginInfoIsReadBackByTheRegistry()
        {
            // The plugin folder is created first. Then its info is saved, and a new PluginService
            // must read it back.
            Directory.CreateDirectory(Path.Combine(PluginPath.BaseDirectory, "Alpha"));
            PluginService.Save(new JALNOREL.Common.Models.ViewModels.PluginViewModel { PluginName = "Alpha", Namespace = "Alpha.Controllers", Version = "2.0" });

            var registry = new PluginService();
            Assert.Contains("Alpha", registry.SelectAll().Select(i => i.PluginName));
            Assert.Equal("2.0", registry.SelectByPluginName("Alpha").Version);
        }

        [Fact]
        public void RegistryStaysWholeForReadersWhileItIsReloaded()
        {
            Directory.CreateDirectory(Path.Combine(PluginPath.BaseDirectory, "Alpha"));
            PluginService.Save(new JALNOREL.Common.Models.ViewModels.PluginViewModel { PluginName = "Alpha", Namespace = "Alpha.Controllers" });
            var registry = new PluginService();

            // Reload runs 200 times on another thread while this thread keeps looking up Alpha. A
            // null at any point would mean a reader saw a partly built registry.
            var reloads = System.Threading.Tasks.Task.Run(() => { for (var i = 0; i < 200; i++) registry.ReLoad(); });
            while (!reloads.IsCompleted)
            {
                Assert.NotNull(registry.SelectByPluginName("Alpha"));
            }
            // Waiting rethrows any exception from the reload loop.
            reloads.Wait();
        }

        [Fact]
        public void PluginDllsAreCopiedToTheBinFolderAndTheRegistryListsFoldersWithPluginJson()
        {
            var plugins = PluginPath.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(plugins, "Alpha", "lib"));
            // Alpha has a plugin.json and a lib folder holding a copied assembly. NoInfo has no
            // plugin.json, and Temp has a plugin.json with a name only.
            File.WriteAllText(Path.Combine(plugins, "Alpha", "plugin.json"), "{ \"PluginName\": \"Alpha\", \"Namespace\": \"Alpha.Controllers\" }");
            File.Copy(typeof(StartTests).Assembly.Location, Path.Combine(plugins, "Alpha", "lib", "Alpha.dll"), true);
            Directory.CreateDirectory(Path.Combine(plugins, "NoInfo"));
            Directory.CreateDirectory(Path.Combine(plugins, "Temp"));
            File.WriteAllText(Path.Combine(plugins, "Temp", "plugin.json"), "{ \"PluginName\": \"Temp\" }");

            PluginsInitialize.InitializePlugins();

            // Libraries in Alpha/lib must end up under bin/Alpha with their file names kept.
            Assert.True(File.Exists(Path.Combine(plugins, "bin", "Alpha", "Alpha.dll")));
            // Only Alpha is listed, so NoInfo and Temp are both left out of the registry.
            Assert.Equal(new[] { "Alpha" }, new PluginService().SelectAll().Select(i => i.PluginName));
        }
    }
}
