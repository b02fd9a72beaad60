/*
 * Tests the route-reading helpers, the page route and UIControllerFactory outside hosting. The
 * tests change global state, namely RouteTable.Routes, HttpContext.Current, ControllerBuilder's
 * default namespaces and the MVC DependencyResolver, and each restores it in a finally block or by
 * disposing TestResolver. FakeHttpContext supplies the request path and a string-backed response.
 * The controllers in MvcRouteNs and MvcDefaultNs give the factory two ProbeController candidates,
 * so a test can tell whether route namespaces or default namespaces won.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Jalnorel.UI.Framework.Utilities;
using Jalnorel.UI.Framework.Web.Mvc;
using Jalnorel.UI.Framework.Web.Mvc.Routing;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class RoutingTests
    {
        /// <summary>
        /// Must equal the namespace of the MvcRouteNs controllers declared below.
        /// </summary>
        private const string RouteNs = "Jalnorel.UI.Framework.Tests.MvcRouteNs";

        [Fact]
        public void UriExtensionReadsTheRouteOfTheRequestThePageAndAUrl()
        {
            // RouteTable is shared by the whole test run: these go first and leave afterwards.
            var route = new Route("issue7/route/{controller}/{action}/{*rest}", new MvcRouteHandler());
            var current = new CurrentUrlRoute("/issue7/current/");
            // Inserting at index 0 puts these ahead of any other registered routes; current goes
            // in last, so it is tried first.
            RouteTable.Routes.Insert(0, route);
            RouteTable.Routes.Insert(0, current);
            var page = new Page_Context();
            // The page carries a request for /issue7/route/News/Detail/2024/, which GetRouteValue
            // reads below.
            page.InitContext(null, null, new ControllerContext(new FakeHttpContext("/issue7/route/News/Detail/2024/"), new RouteData(), new EmptyController()));
            try
            {
                // Lets anything resolving Page_Context through MVC receive this page.
                using (new TestResolver(page))
                {
                    // Matches the inserted Route, with no trailing segment, so rest is empty here.
                    var data = new RequestContext().GetRouteData("/issue7/route/News/Detail");
                    Assert.Equal("News", data.Values["controller"]);
                    Assert.Equal("Detail", data.Values["action"]);

                    // The page's route, whatever RouteData it is called on; a trailing "/" is cut.
                    Assert.Equal("2024", new RouteData().GetRouteValue("rest"));
                    Assert.Null(new RouteData().GetRouteValue("missing"));

                    // Mono knows no app-relative path for a request made out of hosting: skip the file check.
                    RouteTable.Routes.RouteExistingFiles = true;
                    HttpContext.Current = new HttpContext(new HttpRequest("", "http://site-a.test/issue7/current/", ""), new HttpResponse(new StringWriter()));
                    var other = new Uri("http://site-a.test/elsewhere");
                    // other points elsewhere yet matches Current/Show, because the answer comes
                    // from the current request's path, which only CurrentUrlRoute matches.
                    Assert.True(other.IsRouteMatch("Current", "Show"));
                    Assert.False(other.IsRouteMatch("Current", "Index"));
                }
            }
            finally
            {
                HttpContext.Current = null;
                RouteTable.Routes.RouteExistingFiles = false;
                RouteTable.Routes.Remove(current);
                RouteTable.Routes.Remove(route);
            }
        }

        [Fact]
        public void NoCachedPagesGiveNoDomainAndNoPageRoute()
        {
            // CurrentDomainName reads HttpContext.Current, so a request must be set before it is
            // called.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://site-a.test/about", ""), new HttpResponse(new StringWriter()));
            try
            {
                // With the ALL_PAGES cache entry gone, no domain is known and the catch-all page
                // route matches nothing.
                HttpRuntime.Cache.Remove("ALL_PAGES");
                Assert.Equal("", RouteUtility.CurrentDomainName);
                Assert.Null(new TalnovioRoute("{*UrlIdentifier}", new MvcRouteHandler()).GetRouteData(new FakeHttpContext("/about")));
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void ControllerFactoryFindsTheControllerInTheRouteNamespacesAndCachesItsType()
        {
            using (new TestResolver())
            {
                ReferenceTestControllers();
                // The route's namespace points at MvcRouteNs, so its ProbeController wins over the
                // MvcDefaultNs one.
                var controller = new UIControllerFactory().CreateController(Request(RouteNs), "Probe");

                Assert.IsType<MvcRouteNs.ProbeController>(controller);
                // Once a controller has been created, the cache finds its type even when an
                // unknown namespace is listed first.
                Assert.Equal(typeof(MvcRouteNs.ProbeController), ControllerTypeCache.GetControllerType("Probe", new[] { "Unknown.Ns", RouteNs }));
            }
        }

        [Fact]
        public void ControllerFactoryTakesACachedTypeFirstFallsBackToDefaultNamespacesAndAnswers404()
        {
            using (new TestResolver())
            {
                ReferenceTestControllers();
                var factory = new UIControllerFactory();

                // The registered key is the namespace, the controller name and the "Controller"
                // suffix, so "Alias" under "Issue7.Cached" resolves to ProbeController.
                ControllerTypeCache.RegisterController("Issue7.Cached.AliasController", typeof(MvcRouteNs.ProbeController));
                Assert.IsType<MvcRouteNs.ProbeController>(factory.CreateController(Request("Issue7.Cached"), "Alias"));

                // DefaultNamespaces is process-wide, hence the removal in finally.
                var defaults = ControllerBuilder.Current.DefaultNamespaces;
                defaults.Add("Jalnorel.UI.Framework.Tests.MvcDefaultNs");
                try
                {
                    // A route with no namespaces falls back to the default namespaces, which find
                    // the MvcDefaultNs ProbeController.
                    Assert.IsType<MvcDefaultNs.ProbeController>(factory.CreateController(Request(null), "Probe"));
                    // RouteOnly exists only in the route namespace, so that namespace is still
                    // searched while defaults are set.
                    Assert.IsType<MvcRouteNs.RouteOnlyController>(factory.CreateController(Request(RouteNs), "RouteOnly"));
                }
                finally
                {
                    defaults.Remove("Jalnorel.UI.Framework.Tests.MvcDefaultNs");
                }

                // A name found in no namespace gives an HttpException with 404 rather than a null
                // controller.
                var notFound = Assert.Throws<HttpException>(() => factory.CreateController(Request(RouteNs), "Nothing"));
                Assert.Equal(404, notFound.GetHttpCode());
            }
        }

        /// <summary>
        /// Out of hosting MVC finds controllers only in the assemblies added to the BuildManager.
        /// </summary>
        private static void ReferenceTestControllers()
        {
            System.Web.Compilation.BuildManager.AddReferencedAssembly(typeof(RoutingTests).Assembly);
        }

        private static RequestContext Request(string routeNamespace)
        {
            var routeData = new RouteData();
            if (routeNamespace != null)
            {
                // Sets the same DataTokens key that MVC reads for a route's controller namespaces.
                routeData.DataTokens["Namespaces"] = new[] { routeNamespace };
            }
            return new RequestContext(new FakeHttpContext("/x"), routeData);
        }

        /// <summary>
        /// Matches the real request's URL (Mono gives a request made out of hosting no app-relative path).
        /// </summary>
        private class CurrentUrlRoute : RouteBase
        {
            private readonly string _path;

            public CurrentUrlRoute(string path)
            {
                _path = path;
            }

            public override RouteData GetRouteData(HttpContextBase httpContext)
            {
                // Only an exact match of the absolute path gives route data, and the trailing "/"
                // must match too.
                if (httpContext.Request.Url.AbsolutePath != _path) return null;
                var data = new RouteData(this, new MvcRouteHandler());
                data.Values["controller"] = "Current";
                data.Values["action"] = "Show";
                return data;
            }

            /// <summary>
            /// The route never generates URLs.
            /// </summary>
            public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values) => null;
        }

        private class EmptyController : Controller
        {
        }
    }

    /// <summary>
    /// An MVC dependency resolver for one test: hands out the given objects, creates other classes, and
    /// puts the previous resolver back when disposed.
    /// </summary>
    internal sealed class TestResolver : IDependencyResolver, IDisposable
    {
        /// <summary>
        /// Captured at field initialisation, before the constructor installs this resolver, so
        /// Dispose can restore it.
        /// </summary>
        private readonly IDependencyResolver _previous = DependencyResolver.Current;
        private readonly object[] _services;

        public TestResolver(params object[] services)
        {
            _services = services;
            DependencyResolver.SetResolver(this);
        }

        public object GetService(Type serviceType)
        {
            // The first given object of a fitting type wins; otherwise a concrete class with a
            // parameterless constructor is created, and anything else gives null.
            var given = _services.FirstOrDefault(serviceType.IsInstanceOfType);
            if (given != null) return given;
            return serviceType.IsClass && !serviceType.IsAbstract && serviceType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(serviceType) : null;
        }

        /// <summary>
        /// No services are offered as lists.
        /// </summary>
        public IEnumerable<object> GetServices(Type serviceType) => Enumerable.Empty<object>();

        /// <summary>
        /// Nested resolvers must be disposed in reverse order, or an older resolver is put back too
        /// early.
        /// </summary>
        public void Dispose() => DependencyResolver.SetResolver(_previous);
    }

    /// <summary>
    /// A web context for an app-relative path such as "/a/b?x=1", with a response written to a string.
    /// </summary>
    internal class FakeHttpContext : HttpContextBase
    {
        private readonly FakeRequest _request;
        private readonly FakeResponse _response = new FakeResponse();
        private readonly Hashtable _items = new Hashtable();

        public FakeHttpContext(string pathAndQuery)
        {
            // Every fake request is for the same host, site-a.test, with the given path and query.
            _request = new FakeRequest(new Uri("http://site-a.test" + pathAndQuery));
        }

        public override HttpRequestBase Request => _request;
        public override HttpResponseBase Response => _response;
        public override IDictionary Items => _items;
        public string Body => _response.Output.ToString();

        private class FakeRequest : HttpRequestBase
        {
            private readonly Uri _url;

            public FakeRequest(Uri url)
            {
                _url = url;
            }

            /// <summary>
            /// MVC routing reads this "~"-prefixed path to match routes.
            /// </summary>
            public override string AppRelativeCurrentExecutionFilePath => "~" + _url.AbsolutePath;
            public override string PathInfo => "";
            public override string Path => _url.AbsolutePath;
            public override string ApplicationPath => "/";
            public override string HttpMethod => "GET";
            public override Uri Url => _url;
        }

        private class FakeResponse : HttpResponseBase
        {
            private readonly TextWriter _output = new StringWriter();

            /// <summary>
            /// Assignments are ignored, so Body always reads the single writer.
            /// </summary>
            public override TextWriter Output { get => _output; set { } }
            public override string ContentType { get; set; }
            public override Encoding ContentEncoding { get; set; }
            public override void Write(string s) => _output.Write(s);
        }
    }
}

namespace Jalnorel.UI.Framework.Tests.MvcRouteNs
{
    /// <summary>
    /// Shares its name with the MvcDefaultNs controller, so which one is created shows which
    /// namespace was searched.
    /// </summary>
    public class ProbeController : Controller
    {
    }

    /// <summary>
    /// Has no counterpart in MvcDefaultNs.
    /// </summary>
    public class RouteOnlyController : Controller
    {
    }
}

namespace Jalnorel.UI.Framework.Tests.MvcDefaultNs
{
    public class ProbeController : Controller
    {
    }
}
