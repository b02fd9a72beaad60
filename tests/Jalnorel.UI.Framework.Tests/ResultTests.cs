/*
 * Runs the MVC and Web API result types directly. Run executes an IHttpActionResult and blocks on
 * its response, and Mvc executes an ActionResult against a FakeHttpContext whose Body holds what
 * was written. The tests show the same JSON reaching both pipelines, OperationHttpResult mapping
 * success to 200 and anything else to 400, how CsvFileResult quotes cells, and how JsonNetResult
 * formats dates and handles a null payload.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common.Result;
using Jalnorel.UI.Framework.Web.Http;
using Jalnorel.UI.Framework.Web.Mvc.Result;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class ResultTests
    {
        [Fact]
        public void OperationHttpResultAnswers200OnSuccessAnd400OtherwiseWithTheEntityAsPairs()
        {
            // Key "a" appears twice, so both values must become separate pairs, kept in insertion
            // order.
            var entity = new NameValueCollection { { "a", "1" }, { "a", "2" }, { "b", "3" } };
            var ok = Run(new OperationHttpResult(new OperationResult(ResultType.Success) { Entity = entity }));
            var failed = Run(new OperationHttpResult(new OperationResult(ResultType.Unsuccessful)));

            Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
            Assert.Equal("application/json", ok.Content.Headers.ContentType.MediaType);
            // The Entity collection is serialized as an array of objects with Key and Value, not
            // as a JSON object.
            var pairs = JObject.Parse(ok.Content.ReadAsStringAsync().Result)["Entity"].Select(p => p["Key"] + "=" + p["Value"]);
            Assert.Equal(new[] { "a=1", "a=2", "b=3" }, pairs);
            Assert.Equal(HttpStatusCode.BadRequest, failed.StatusCode);
        }

        [Fact]
        public void ContentResultsSendTheSameJsonToMvcAndToWebApi()
        {
            var operation = new OperatinContentResult(new OperationResult(ResultType.Unsuccessful));
            var json = new ResultController().JsonString("{\"a\":1}");

            Assert.Equal("{\"a\":1}", Mvc(json).Body);
            var mvc = Mvc(operation);
            Assert.Equal("application/json", mvc.Response.ContentType);
            // ResultType.Unsuccessful is serialized as its number, 1.
            Assert.Equal(1, (int)JObject.Parse(mvc.Body)["ResultType"]);

            // As Web API results both answer 200, whatever the operation's outcome.
            foreach (var result in new IHttpActionResult[] { operation, json, new JsonStringResult(), new OperatinContentResult() })
            {
                var response = Run(result);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
                Assert.Equal(((ContentResult)result).Content, response.Content.ReadAsStringAsync().Result);
            }
            // An empty JsonStringResult defaults its content to an empty JSON array.
            Assert.Equal("[]", new JsonStringResult().Content);
        }

        [Fact]
        public void CsvFileResultQuotesEveryValueDoublesInnerQuotesAndNamesTheAttachment()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Note");
            // One cell holds quotes and one holds a comma, to check quoting; DBNull in the next
            // row must become an empty quoted cell.
            table.Rows.Add("say \"hi\"", "a,b");
            table.Rows.Add("x", DBNull.Value);

            var response = Run(new CsvFileResult(table) { FileDownloadName = "pages.csv" });
            var lines = response.Content.ReadAsStringAsync().Result.Split('\n').Select(l => l.TrimEnd('\r'));

            // Every line ends with a comma after its last cell, and the final newline leaves an
            // empty last element.
            Assert.Equal(new[] { "\"Name\",\"Note\",", "\"say \"\"hi\"\"\",\"a,b\",", "\"x\",\"\",", "" }, lines);
            Assert.Equal("text/csv", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("attachment", response.Content.Headers.ContentDisposition.DispositionType);
            Assert.Equal("pages.csv", response.Content.Headers.ContentDisposition.FileName);
        }

        [Fact]
        public void JsonNetResultWritesIsoDatesAsJsonUnlessTypeIsSetAndNothingForNull()
        {
            var dated = Mvc(new JsonNetResult(new { When = new DateTime(2024, 5, 6, 7, 8, 9) }));
            var typed = Mvc(new JsonNetResult(new[] { 1 }) { ContentType = "text/plain" });
            // Without data the result writes nothing but still sets the JSON content type.
            var empty = Mvc(new JsonNetResult());

            Assert.Equal("{\"When\":\"2024-05-06T07:08:09\"}", dated.Body);
            Assert.Equal("application/json", dated.Response.ContentType);
            Assert.Equal("[1]", typed.Body);
            Assert.Equal("text/plain", typed.Response.ContentType);
            Assert.Equal("", empty.Body);
            Assert.Equal("application/json", empty.Response.ContentType);
        }

        private static HttpResponseMessage Run(IHttpActionResult result)
        {
            // Blocks on the task so that each test stays synchronous.
            return result.ExecuteAsync(CancellationToken.None).Result;
        }

        private static FakeHttpContext Mvc(ActionResult result)
        {
            var context = new FakeHttpContext("/result");
            // ControllerContext needs a controller instance; the empty ResultController is enough
            // for the results under test.
            result.ExecuteResult(new ControllerContext(context, new RouteData(), new ResultController()));
            return context;
        }

        private class ResultController : Controller
        {
        }
    }
}
