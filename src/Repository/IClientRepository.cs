/*
 * A contract for looking up a single Client record by its string identifier.
 */
using JALNOREL.Common.Models.DbModels;

namespace Jalnorel.UI.Framework.Repository
{
    public interface IClientRepository
    {
        #region Methods

        Client FindClient(string clientId);

        #endregion Methods
    }
}
