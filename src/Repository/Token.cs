using System;

namespace Jalnorel.UI.Framework.Repository
{
    /// <summary>
    /// An access token (table "Token"), found by its ContentId. Id and ContentId are given by the
    /// data server on insert; null and zero mean not stored yet.
    /// </summary>
    public class Token
    {
        public int Id { get; set; }

        public Guid? ContentId { get; set; }

        public string ClientId { get; set; }

        public Guid? UserId { get; set; }

        public DateTime? ExpireDate { get; set; }
    }
}
