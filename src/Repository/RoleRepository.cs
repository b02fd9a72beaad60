/*
 * Role lookups over the Role list, mapping the stored ContentId and Title onto the model's Id and
 * Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNOREL.Common;
using JALNOREL.Common.Constans;
using JALNOREL.Common.Exceptions;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.Sdk;

namespace Jalnorel.UI.Framework.Repository
{
    public class RoleRepository : GenericRepository<Role>, IRoleRepository
    {
        public Role SelectRole(string roleName)
        {
            // ContentId is aliased to Id and Title to Name so the row fills Role. The roleName
            // argument is matched against Slug, not Title.
            return this.GetQuery()
                .Column("ContentId", "Id")
                .Column("Title", "Name")
                .Column("Slug")
                .Column("IsActive")
                .Column("CreatedBy")
                .Column("CreateDate")
                .Column("UpdatedBy")
                .Column( "UpdateDate")
                .Where("Slug", roleName).FirstOrDefault<Role>();
        }

        /// <summary>
        /// A plain insert through GenericRepository.Add, which writes only properties reported as
        /// Modified.
        /// </summary>
        public MDataSourceResult Insert(Role role)
        {
            return base.Add(role);
        }

        public List<Role> SelectRoleByUser(Guid userContentId)
        {
            // Joins UserRole so only roles linked to this user are returned. The result is further
            // limited to active roles in the default site language from SettingContext.
            return this.GetQuery()
                       .Column("Role.ContentId", "Id")
                       .Column("Role.Title", "Name")
                       .Column("Role.Slug")
                       .Column("Role.IsActive")
                       .Column("Role.CreatedBy")
                       .Column("Role.CreateDate")
                       .Column("Role.UpdatedBy")
                       .Column(  "Role.UpdateDate")
                       .Join("UserRole", "UserRole.RoleId=Role.ContentId")
                       .Where("Role.IsActive", true)
                       .Where("Role.SiteLanguageId", SettingContext.Current.DefaultSiteLanguageId)
                       .Where("UserRole.UserId", userContentId).ToList<Role>();
        }
    }
}
