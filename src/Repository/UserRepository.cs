/*
 * Reads and creates users and user-role links through the generic repository's fluent query
 * builder. The three select methods project the same columns, mapping ContentId to Id, and differ
 * only in their filters. The user's Slug column serves as the user name. The insert methods first
 * call Add and then read the new row back by the id taken from the output parameters, so callers
 * receive the stored record rather than the object they passed in.
 */
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.DbModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Linq.Expressions;
using Jalnorel.Sdk;

namespace Jalnorel.UI.Framework.Repository
{
    public class UserRepository : GenericRepository<User>, IUserRepository
    {
        public User SelectUserByUserName(string userName)
        {
            // Looks the user up by Slug alone, so the caller can check the password or LDAP flag
            // afterwards.
            var query = GetQuery()
                .Column("ContentId", "Id")
                .Column("Title")
                .Column("Slug")
                .Column("Password")
                .Column("Email")
                .Column("IsActive")
                .Column("IsLDAPUser")
                .Column("CreatedBy")
                .Column("UpdatedBy")
                .Where("Slug", userName);
            // Takes the first matching row. If several users share a slug, which one is returned
            // depends on the store.
            return query.FirstOrDefault<User>();
        }

        public User SelectUser(string userName, string password)
        {
            // Same projection as SelectUserByUserName; the password is compared as its md5 hash.
            string hashPassword = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "md5");
            // Both the slug and the stored hash must match in a single query, so a wrong password
            // and an unknown user give the same result.
            var query = GetQuery()
                .Column("ContentId", "Id")
                .Column("Title")
                .Column("Slug")
                .Column("Password")
                .Column("Email")
                .Column("IsActive")
                .Column("IsLDAPUser")
                .Column("CreatedBy")
                .Column("UpdatedBy")
                .Where("Slug", userName)
                .Where("Password", hashPassword);
            return query.FirstOrDefault<User>();
        }

        public User SelectUserById(int id)
        {
            // The filter is on "Id", which the projection maps from ContentId.
            var query = GetQuery()
                .Column("ContentId", "Id")
                .Column("Title")
                .Column("Slug")
                .Column("Password")
                .Column("Email")
                .Column("IsActive")
                .Column("IsLDAPUser")
                .Column("CreatedBy")
                .Column("UpdatedBy")
                .Where("Id", id);
            return query.FirstOrDefault<User>();
        }


        /// <summary>
        /// On success, the new row is read back by its inserted id. Any result code other than Ok
        /// throws JalnorelException with the result message.
        /// </summary>
        public User InsertUser(User user)
        {
            // Add returns a result object whose ResultCode and OutParameters drive everything
            // below.
            var result = Add(user);
            if (result.ResultCode == JALNOREL.Common.Result.ResultCode.Ok)
            {
                // The inserted id is read only after the Ok check, so a failed insert never
                // reaches this read.
                var resultId = result.OutParameters.InsertedId();
                // The query is built from TalnovioObject.Query("User") rather than GetQuery, but
                // it uses the same projection and filter as SelectUserById.
                var query = TalnovioObject.Query("User")
                    .Column("ContentId", "Id")
                    .Column("Title")
                    .Column("Slug")
                    .Column("Password")
                    .Column("Email")
                    .Column("IsActive")
                    .Column("IsLDAPUser")
                    .Column("CreatedBy")
                    .Column("UpdatedBy")
                .Where("Id", resultId);
                return query.FirstOrDefault<User>();
            }

            throw new JALNOREL.Common.Exceptions.JalnorelException(result.ResultMessage);

        }

        /// <summary>
        /// Links a user to a role by their Guids and returns the stored UserRole row.
        /// </summary>
        public UserRole InsertUserRole(Guid userId, Guid roleId)
        {
            var userRole = new UserRole();
            userRole.RoleId = roleId;
            userRole.UserId = userId;

            var result = Add<UserRole>(userRole);
            // Unlike InsertUser, this reads the inserted id without first checking the result
            // code.
            var resultId = result.OutParameters.InsertedId();

            // Only the Id filter is set here, so the row comes back with the query's default
            // columns.
            return TalnovioObject.Query("UserRole").Where("Id", resultId).FirstOrDefault<UserRole>();
        }
    }
}
