// Stand-in for JALNOREL.Common (Models.DbModels), the maker's common library: rows of the data server as src reads and writes them. Defaults mean "unset" (GenericRepository.Add writes only what differs from new T()).
using System;

namespace JALNOREL.Common.Models.DbModels
{
    /// <summary>
    /// A CMS user (table "User"). UserRepository reads the row's ContentId into Id.
    /// </summary>
    public class User
    {
        public Guid Id { get; set; }

        public string Title { get; set; }

        public string Slug { get; set; }

        public string Password { get; set; }

        public string Email { get; set; }

        public bool IsActive { get; set; }

        public bool IsLDAPUser { get; set; }

        public Guid? CreatedBy { get; set; }

        public Guid? UpdatedBy { get; set; }
    }

    /// <summary>
    /// A role (table "Role"), found by Slug; the repositories read ContentId into Id and Title into Name.
    /// </summary>
    public class Role
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Slug { get; set; }

        public bool IsActive { get; set; }

        public Guid? SiteLanguageId { get; set; }

        public Guid? CreatedBy { get; set; }

        public DateTime? CreateDate { get; set; }

        public Guid? UpdatedBy { get; set; }

        public DateTime? UpdateDate { get; set; }
    }

    /// <summary>
    /// Links a user to a role by their ContentIds (table "UserRole").
    /// </summary>
    public class UserRole
    {
        public int Id { get; set; }

        public Guid UserId { get; set; }

        public Guid RoleId { get; set; }
    }

    /// <summary>
    /// An application allowed to ask for tokens (table "Client"), found by ContentId.
    /// </summary>
    public class Client
    {
        public int Id { get; set; }

        public Guid? ContentId { get; set; }

        public string Title { get; set; }

        public string Secret { get; set; }
    }

    /// <summary>
    /// A site member as MembershipRepository works on it.
    /// </summary>
    public interface IMembership
    {
        int Id { get; set; }

        Guid? ContentId { get; set; }

        string Title { get; set; }

        string Email { get; set; }

        string UserName { get; set; }

        string Password { get; set; }
    }

    /// <summary>
    /// The maker's member model (table "Membership").
    /// </summary>
    public class Membership : IMembership
    {
        public int Id { get; set; }

        public Guid? ContentId { get; set; }

        public string Title { get; set; }

        public string Email { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string FacebookId { get; set; }

        public string TwitterId { get; set; }
    }
}
