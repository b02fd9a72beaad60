using System.Web.Http;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Repository;

namespace Jalnorel.UI.Framework.Controllers
{
    /// <summary>
    /// Web API controller of the "DataSource/{controller}" route: runs a posted JSonObject against
    /// the data store and answers its result as JSON.
    /// </summary>
    public class DataSourceController : ApiController
    {
        public IHttpActionResult Post([FromBody] JSonObject jSonObject)
        {
            return Ok(new DataSourceRepository().Execution(jSonObject));
        }

        private class DataSourceRepository : GenericRepository<object>
        {
        }
    }
}
