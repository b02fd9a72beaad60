/*
 * Prepares application-wide settings at startup. It resolves the default site language id and
 * makes sure a guest user exists for the anonymous username, creating one owned by an admin if it
 * is missing. It then configures CacheManager from the cache settings and publishes the settings
 * and the sitemap last-update time into HttpContext application state. Initialize only registers
 * SettingInitialize, and the real work runs when ApplicationInitialization calls it, which needs
 * HttpContext.Current to be available.
 */
using JALNOREL.Common;
using JALNOREL.Common.Cache;
using JALNOREL.Common.Exceptions;
using JALNOREL.Common.Helper;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Repository;
using JALNORELServiceLibrary;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Initialize
{
    public class SettingItialize
    {
        public static void Initialize()
        {
            // Registers SettingInitialize with ApplicationInitialization instead of running it
            // here.
            ApplicationInitialization.RegisterInitializerMethod(SettingInitialize, 1);
        }

        private static void SettingInitialize()
        {
            // Looks up the site language by the configured DefaultLanguage slug and throws if
            // there is none, so startup stops instead of leaving DefaultSiteLanguageId unset.
            var language = ServiceHelper<ISiteManagerService>.Use(s => s.GetSiteLanguagesBySlug(SettingContext.Current.DefaultLanguage));
            if (language == null)
            {
                throw new JalnorelException("DefaultLanguage kaydının karşılığında bir site dili bulunamadı.");
            }

            SettingContext.Current.DefaultSiteLanguageId = language.ContentId;

            // Guest Setting
            var anonymousUsername = SettingContext.Current.AnonymousUsername;

            var userRepository = DependencyResolver.Current.GetService<IUserRepository>();

            // When a user with this username already exists, the whole creation branch is skipped.
            var guestUser = userRepository.SelectUserByUserName(anonymousUsername);

            if (guestUser == null)
            {
                // A new guest needs an owner: the first user in the admin role becomes CreatedBy,
                // and a missing role or an empty user list aborts with an exception.
                var adminRoleModel = ServiceHelper<IRoleManagerService>.Use(s => s.GetRoleBySlug("admin"));

                if (adminRoleModel == null)
                {
                    throw new JalnorelException("FATAL ERROR: Sistemde ADMIN rolü bulunmalıdır.");
                }
                var userList = ServiceHelper<IUserManagerService>.Use(s => s.GetUsersByRoleId(adminRoleModel.Id));

                if (userList.Count <= 0)
                {
                    throw new JalnorelException("FATAL ERROR: Sistemde ADMIN rolüne sahip kullanıcı bulunmalıdır.");
                }
                var user = userList.First();
                SettingContext.Current.GuestUserId = user.Id;
                // Anonim kullanıcı ekler
                var model = new User
                {
                    Title = anonymousUsername,
                    Password = CommonHelper.GenerateAlphaNumericString(10),
                    Email = anonymousUsername + "@guest.example",
                    IsActive = true,
                    CreatedBy = user.Id

                };
                // The password is a random 10-character alphanumeric string and the email is built
                // from the username, and the inserted user supplies the id used below.
                guestUser = userRepository.InsertUser(model);
            }

            SettingContext.Current.GuestUserId = guestUser.Id;
            //Cache Setting
            if (SettingContext.Current.Cache.CacheType != null)
            {
                // Memcached server, port and pool name are copied only when a MemCached section is
                // configured, and with no cache type the code falls back to ContextCache.
                CacheManager.DataCacheOption = SettingContext.Current.Cache.CacheType;
                if (SettingContext.Current.Cache.MemCached != null)
                {
                    CacheManager.MemCachedServer = SettingContext.Current.Cache.MemCached.Server;
                    CacheManager.MemcachedServerPort = SettingContext.Current.Cache.MemCached.Port;
                    CacheManager.MemcachedPoolName = SettingContext.Current.Cache.MemCached.ApplicationName;
                }
            }
            else
            {
                CacheManager.DataCacheOption = CacheType.ContextCache;
            }

            if (SettingContext.Current.Cache.Duration != null)
            {
                // Duration is assigned only when it is set, so otherwise CacheManager keeps its
                // own value.
                CacheManager.DataCacheDuration = SettingContext.Current.Cache.Duration;
            }

            // Later code can read the settings object from Application state under the "Settings"
            // key.
            HttpContext.Current.Application["Settings"] = SettingContext.Current;

            var siteLastUpdate = ServiceHelper<ISiteManagerService>.Use(s => s.GetSiteMapLastUpdate());
            HttpContext.Current.Application["SiteMapLastUpdate"] = siteLastUpdate;
        }
    }
}
