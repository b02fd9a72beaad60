/*
 * Declares role data access: find a role by name, insert a role, and list the roles tied to a
 * user's content id.
 */
using System;
using System.Collections.Generic;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Models.ViewModels;

namespace Jalnorel.UI.Framework.Repository
{
    public interface IRoleRepository
    {

        Role SelectRole(string roleName);

        MDataSourceResult Insert(Role role);

        List<Role> SelectRoleByUser(Guid userContentId);
    }
}
