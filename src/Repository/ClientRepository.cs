/*
 * Client data access built on GenericRepository. FindClient returns the first Client whose
 * ContentId equals the given id, or the default when none matches.
 */
using System.Linq;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Models.ViewModels;

namespace Jalnorel.UI.Framework.Repository
{
    public class ClientRepository : GenericRepository<Client>, IClientRepository
    {
        public Client FindClient(string clientId)
        {
            return this.GetQuery().Where("ContentId", clientId).FirstOrDefault<Client>();
        }
    }
}
