// Stand-in for JALNORELServiceLibrary, the clients of the CMS back-end services: the service contracts src calls, each answered from the Jalnorel.Sdk table store.
using System;
using System.Collections.Generic;
using System.Linq;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.Sdk;

namespace JALNORELServiceLibrary
{
    public interface ISiteManagerService
    {
        SiteLanguageViewModel GetSiteLanguagesBySlug(string slug);

        List<PageViewModel> GetActivePages();

        List<SiteLanguageViewModel> GetActiveSiteLanguages();

        DateTime GetSiteMapLastUpdate();
    }

    public interface IRoleManagerService
    {
        Role GetRoleBySlug(string slug);
    }

    public interface IUserManagerService
    {
        List<User> GetUsersByRoleId(Guid roleId);
    }

    public interface IPageManagerService
    {
        List<PagePluginPropertyViewModel> GetPagePluginProperty(int pagePluginId);

        List<PagePluginViewModel> GetPagePlugins(int pageId);
    }

    /// <summary>
    /// Tables "SiteLanguage" and "Page".
    /// </summary>
    public class SiteManagerService : ISiteManagerService
    {
        /// <summary>
        /// The language with this slug, active or not; null when none has it.
        /// </summary>
        public SiteLanguageViewModel GetSiteLanguagesBySlug(string slug)
        {
            return TalnovioObject.Query("SiteLanguage").Where("Slug", slug).FirstOrDefault<SiteLanguageViewModel>();
        }

        /// <summary>
        /// The active pages, each with its SiteLanguage (matched on SiteLanguage.Id).
        /// </summary>
        public List<PageViewModel> GetActivePages()
        {
            var pages = TalnovioObject.Query("Page").Where("IsActive", true).ToList<PageViewModel>();
            var languages = TalnovioObject.Query("SiteLanguage").ToList<SiteLanguageViewModel>();
            foreach (var page in pages)
            {
                page.SiteLanguage = languages.FirstOrDefault(l => l.Id == page.SiteLanguageId);
            }
            return pages;
        }

        public List<SiteLanguageViewModel> GetActiveSiteLanguages()
        {
            return TalnovioObject.Query("SiteLanguage").Where("IsActive", true).ToList<SiteLanguageViewModel>();
        }

        /// <summary>
        /// The latest CreateDate or UpdateDate of the pages; DateTime.MinValue when there are none.
        /// </summary>
        public DateTime GetSiteMapLastUpdate()
        {
            var dates = TalnovioObject.Query("Page").Column("CreateDate").Column("UpdateDate").ToList<ChangeDates>();
            return dates.SelectMany(d => new[] { d.CreateDate, d.UpdateDate })
                        .Where(d => d.HasValue)
                        .Select(d => d.Value)
                        .DefaultIfEmpty(DateTime.MinValue)
                        .Max();
        }

        private class ChangeDates
        {
            public DateTime? CreateDate { get; set; }

            public DateTime? UpdateDate { get; set; }
        }
    }

    /// <summary>
    /// Table "Role": ContentId is read into Id and Title into Name, as RoleRepository does.
    /// </summary>
    public class RoleManagerService : IRoleManagerService
    {
        public Role GetRoleBySlug(string slug)
        {
            return TalnovioObject.Query("Role")
                .Column("ContentId", "Id")
                .Column("Title", "Name")
                .Column("Title")
                .Column("Slug")
                .Column("IsActive")
                .Column("SiteLanguageId")
                .Column("CreatedBy")
                .Column("CreateDate")
                .Column("UpdatedBy")
                .Column("UpdateDate")
                .Where("Slug", slug)
                .FirstOrDefault<Role>();
        }
    }

    /// <summary>
    /// Table "User" joined with "UserRole" (UserRole.UserId = User.ContentId); ContentId is read
    /// into Id, as UserRepository does.
    /// </summary>
    public class UserManagerService : IUserManagerService
    {
        public List<User> GetUsersByRoleId(Guid roleId)
        {
            return TalnovioObject.Query("User")
                .Column("User.ContentId", "Id")
                .Column("User.Title")
                .Column("User.Slug")
                .Column("User.Password")
                .Column("User.Email")
                .Column("User.IsActive")
                .Column("User.IsLDAPUser")
                .Column("User.CreatedBy")
                .Column("User.UpdatedBy")
                .Join("UserRole", "UserRole.UserId=User.ContentId")
                .Where("UserRole.RoleId", roleId)
                .ToList<User>();
        }
    }

    /// <summary>
    /// Tables "PagePlugin" (by PageId) and "PagePluginProperty" (by PagePluginId).
    /// </summary>
    public class PageManagerService : IPageManagerService
    {
        public List<PagePluginPropertyViewModel> GetPagePluginProperty(int pagePluginId)
        {
            return TalnovioObject.Query("PagePluginProperty").Where("PagePluginId", pagePluginId).ToList<PagePluginPropertyViewModel>();
        }

        /// <summary>
        /// The plugins of the page in their Order.
        /// </summary>
        public List<PagePluginViewModel> GetPagePlugins(int pageId)
        {
            return TalnovioObject.Query("PagePlugin").Where("PageId", pageId).ToList<PagePluginViewModel>()
                .OrderBy(p => p.Order)
                .ToList();
        }
    }
}
