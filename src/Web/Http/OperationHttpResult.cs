/*
 * Turns an OperationResult into a Web API JSON response. The status is 200 when ResultType is
 * Success and 400 otherwise. Before serialising, a non-null Entity is rewritten from a
 * NameValueCollection into key/value pairs. The rewrite changes the caller's OperationResult
 * object itself.
 */
using JALNOREL.Common.Result;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Jalnorel.UI.Framework.Web.Http
{
    /// <summary>
    /// Web Api 返回valueObject类型的类
    /// </summary>
    public class OperationHttpResult : IHttpActionResult
    {
        /// <summary>
        /// The result stays mutable because ExecuteAsync swaps its Entity for the flattened pairs.
        /// </summary>
        private OperationResult _result;
        /// <summary>
        /// 返回类
        /// </summary>
        /// <param name="result">ValueObject类型的返回类</param>
        public OperationHttpResult(OperationResult result)
        {
            _result = result;
		}

		public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
		{
			// The response is built on a thread-pool task. A token that is already cancelled stops
			// the task before the response is built.
			return Task.Run(() =>
			{
				if (_result.Entity != null)
				{
					//特殊处理body,用于java jquery请求交互
					var entity = (NameValueCollection)_result.Entity;
					// Entity must be a NameValueCollection, or the cast above throws. Every value
					// becomes its own pair, so key "a" holding "1" and "2" yields two KeyValue
					// items with the same key.
					var data = entity.AllKeys.SelectMany(entity.GetValues, (k, v) => new { key = k, value = v });
					var pairs = from x in data
							  select new JALNOREL.Common.KeyValue
							  {
								  Key = x.key.ToString(System.Globalization.CultureInfo.InvariantCulture),
								  Value = x.value
							  };
					// The pairs stay an unevaluated query until the JSON formatter enumerates them
					// while writing the body.
					_result.Entity = pairs;
				}
				// Every ResultType other than Success, whatever it is, maps to 400.
				var response = new HttpResponseMessage(_result.ResultType == ResultType.Success ? HttpStatusCode.OK : HttpStatusCode.BadRequest);
				response.Content = new ObjectContent<OperationResult>(_result,
					new JsonMediaTypeFormatter());
				// Overrides the content type the formatter set, so the header always reads
				// application/json; charset=utf-8.
				response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
				return response;
			}, cancellationToken);
		}
	}
}
