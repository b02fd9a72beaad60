/*
 * Tests the Web API side. Some tests post JSON queries to the running example site through Site,
 * check the rows that come back, and check that a site's routes reach only controllers in their
 * own namespace. One test checks a handler route. Another registers a route in-process and runs it
 * through an HttpServer, with WebContextHandler supplying the web context that hosting would give.
 * The controllers below supply a known controller, a same-named one in another namespace, and a
 * name that appears twice in one namespace.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Http.Routing;
using System.Web.Routing;
using Jalnorel.UI.Framework.Web.Mvc.Routing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class WebApiTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own Site and its own
        /// cookies.
        /// </summary>
        private readonly Site _site = new Site();

        [Fact]
        public void DataSourceRunsThePostedJSonObjectOnTheStore()
        {
            // The query lists Page rows whose Id equals 3, and the example site must answer with
            // the About page.
            var json = "{\"Action\":\"List\",\"Lists\":[{\"Name\":\"Page\"}],\"Filters\":[{\"Name\":\"Id\",\"Operator\":\"Equal\",\"Value\":3}]}";
            var response = _site.Send(HttpMethod.Post, "/DataSource/DataSource", content: new StringContent(json, Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            // Results holds one array per requested list. The first array is the Page list and
            // must hold a single row.
            var rows = (JArray)JObject.Parse(response.Content.ReadAsStringAsync().Result)["Results"][0];
            Assert.Equal("About", (string)rows.Single()["Title"]);
        }

        [Fact]
        public void WebApiRoutesOfTheSiteReachOnlyControllersOfTheirOwnNamespace()
        {
            // This filter leaves out Operator and still has to return the About page.
            var json = "{\"Action\":\"List\",\"Lists\":[{\"Name\":\"Page\"}],\"Filters\":[{\"Name\":\"Id\",\"Value\":3}]}";
            var example = _site.Send(HttpMethod.Post, "/example/api/DataSource", content: new StringContent(json, Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.OK, example.StatusCode);
            Assert.Contains("\"Title\":\"About\"", example.Content.ReadAsStringAsync().Result);

            // Paths under another prefix, or a form post to a DataSource path, must answer 404
            // rather than reach a controller.
            Assert.Equal(HttpStatusCode.NotFound, _site.Send(HttpMethod.Post, "/Auth/DataSource/Post", content: new StringContent(json, Encoding.UTF8, "application/json")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, _site.Send(HttpMethod.Post, "/DataSource/Account", content: new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
            {
                { "UserName", "admin" }, { "Password", "admin123" }
            })).StatusCode);
        }

        [Fact]
        public void HandlerRouteServesTheUrlWithItsHttpHandler()
        {
            // The handler's reply uses the query string: name=a gives pong a.
            var response = _site.Send(HttpMethod.Get, "/example/handler/ping?name=a");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("pong a", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void RegisterHttpPicksControllersByRouteNamespaceAndAnswersUnknownAndDuplicateNames()
        {
            var configuration = GlobalConfiguration.Configuration;
            // Out of ASP.NET hosting the web host's BuildManager-based resolvers cannot scan assemblies.
            configuration.Services.Replace(typeof(IAssembliesResolver), new DefaultAssembliesResolver());
            configuration.Services.Replace(typeof(IHttpControllerTypeResolver), new DefaultHttpControllerTypeResolver());
            // The route carries the HttpApi namespace, so only controllers in that namespace can
            // match.
            RouteRegister.RegisterHttp(new RoutingHttpElement
            {
                RouteName = "Issue7Api",
                RouteTemplate = "issue7/api/{controller}",
                HttpDefaultRouteValue = new HttpRouteValueDictionary(),
                Namespace = typeof(HttpApi.EchoController).Namespace
            });
            // RouteTable is shared by the whole test run: put the route before any catch-all another test added.
            var route = RouteTable.Routes["Issue7Api"];
            RouteTable.Routes.Remove(route);
            // Moving the route to index 0 lets it match before any later route.
            RouteTable.Routes.Insert(0, route);

            // Out of hosting the route table is matched against a web context the request carries.
            using (var client = new HttpClient(new WebContextHandler(new HttpServer(configuration))))
            {
                var echo = client.GetAsync("http://localhost/issue7/api/Echo").Result;
                Assert.Equal(HttpStatusCode.OK, echo.StatusCode);
                Assert.Equal("\"api echo\"", echo.Content.ReadAsStringAsync().Result);

                // No Missing controller exists in the namespace, so the request gets a 404.
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("http://localhost/issue7/api/Missing").Result.StatusCode);

                // Twin matches both HttpApi.TwinController and the nested Holder.TwinController,
                // and Web API reports this ambiguity as a 500.
                var duplicate = client.GetAsync("http://localhost/issue7/api/Twin").Result;
                Assert.Equal(HttpStatusCode.InternalServerError, duplicate.StatusCode);
                Assert.Contains("Multiple controllers were found that match this request.", duplicate.Content.ReadAsStringAsync().Result);
            }
        }
    }

    /// <summary>
    /// Gives each request the web context that hosting would.
    /// </summary>
    internal class WebContextHandler : DelegatingHandler
    {
        public WebContextHandler(HttpMessageHandler inner) : base(inner)
        {
        }

        protected override System.Threading.Tasks.Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            // The context is built from the request's path and query. The request goes into the
            // context's items and the context into the request's properties, so each can be
            // reached from the other.
            var context = new FakeHttpContext(request.RequestUri.PathAndQuery);
            context.Items["MS_HttpRequestMessage"] = request;
            request.Properties["MS_HttpContext"] = context;
            return base.SendAsync(request, cancellationToken);
        }
    }
}

namespace Jalnorel.UI.Framework.Tests.HttpApi
{
    public class EchoController : ApiController
    {
        /// <summary>
        /// The test reads this string back serialized as JSON, with quotes.
        /// </summary>
        public string Get() => "api echo";
    }

    public class TwinController : ApiController
    {
        public string Get() => "first twin";
    }

    /// <summary>
    /// A nested type keeps its outer type's namespace, so this is a second "HttpApi.Twin".
    /// </summary>
    public class Holder
    {
        public class TwinController : ApiController
        {
            public string Get() => "second twin";
        }
    }
}

namespace Jalnorel.UI.Framework.Tests.OtherHttpApi
{
    /// <summary>
    /// Same name as HttpApi.EchoController: the route's namespace must pick the other one.
    /// </summary>
    public class EchoController : ApiController
    {
        /// <summary>
        /// If the route reached this controller, the reply would be other echo instead of api echo,
        /// and the test would fail.
        /// </summary>
        public string Get() => "other echo";
    }
}
