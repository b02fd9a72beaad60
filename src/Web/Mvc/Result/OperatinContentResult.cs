/*
 * Defines two results that work both as MVC ContentResults and as Web API IHttpActionResults, both
 * carrying a JSON string. OperatinContentResult serialises an OperationResult with Json.NET
 * defaults, and JsonStringResult takes a prepared JSON string as given. Under MVC the inherited
 * ContentResult writes Content. Under Web API, ExecuteAsync wraps the same string in an HTTP
 * response. Both default to an empty JSON array.
 */
using JALNOREL.Common.Result;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Mvc;

namespace Jalnorel.UI.Framework.Web.Mvc.Result
{
    public class OperatinContentResult : ContentResult, IHttpActionResult
    {
        public OperatinContentResult()
        {
            // Without a result, the body is an empty JSON array rather than an empty string.
            base.Content = "[]";
            base.ContentType = "application/json";
        }

        public OperatinContentResult(OperationResult result)
        {
            // Uses Json.NET's default settings, so dates are not run through the ISO converter
            // that JsonNetResult adds.
            base.Content = JsonConvert.SerializeObject(result);
            base.ContentType = "application/json";
        }

        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {

            return Task.Run(() =>
            {
                // The status is always 200, even when the serialised result reports a failure.
                var response = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StringContent(Content)
                };
                // Replaces StringContent's default text/plain type, so Web API clients see
                // application/json with charset utf-8.
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
                return response;
            }, cancellationToken);
        }
    }
    /// <summary>
    /// Same two execution paths as OperatinContentResult, but the body is a JSON string the caller
    /// supplies.
    /// </summary>
    public class JsonStringResult : ContentResult, IHttpActionResult
    {
        
        public JsonStringResult()
        {
            base.Content = "[]";
            base.ContentType = "application/json";
        }

        public JsonStringResult(string json)
        {
            // The string is not parsed or checked, so invalid JSON is passed on as is.
            base.Content = json;
            base.ContentType = "application/json";
        }

        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {

            return Task.Run(() =>
            {
                var response = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StringContent(Content)
                };
                // Sets the same application/json UTF-8 header as OperatinContentResult.
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
                return response;
            }, cancellationToken);
        }
    }
}
