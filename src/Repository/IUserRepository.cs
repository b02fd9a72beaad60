/*
 * Declares user data access: lookup by user name or credentials, insert a user, and link a user to
 * a role by ids.
 */
using System;
using JALNOREL.Common.Models.DbModels;

namespace Jalnorel.UI.Framework.Repository
{
    public interface IUserRepository
    {
        User SelectUserByUserName(string userName);
        User InsertUser(User user);
        User SelectUser(string userName, string password);

        UserRole InsertUserRole(Guid userId, Guid roleId);
    }
}
