/*
 * These tests cover plugins rendered inside pages: output caching and its keys, exclusive results
 * that replace the whole response, form posts routed to one plugin by posturl, the plugin URL
 * helpers, the standalone route, assets, and stored or default properties. Pages are requested
 * through a Site. Stamp pulls out a plugin's unique per-render value, so two requests can be
 * compared to tell a cached output from a fresh one. One test swaps the global DependencyResolver
 * and HttpContext.Current and restores them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Helper;
using Jalnorel.UI.Framework.Models.Pages;
using Jalnorel.UI.Framework.PluginArea;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class PluginTests
    {
        private readonly Site _site = new Site();

        /// <summary>
        /// This is the smallest IViewDataContainer that can build the helpers in
        /// PluginHelpersThrowOutsideAPlugin.
        /// </summary>
        private class ViewDataContainer : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; }
        }

        /// <summary>
        /// This returns the text of the div whose data-uniqid equals uniqId. The uniqId is inserted
        /// into the pattern as it stands. On no match the test fails with the whole page as its
        /// message.
        /// </summary>
        private static string Stamp(string html, string uniqId)
        {
            var match = Regex.Match(html, "data-uniqid=\"" + uniqId + "\">([^<]+)</div>");
            Assert.True(match.Success, html);
            return match.Groups[1].Value;
        }

        private string Post(string path, params string[] form)
        {
            // Each entry is split at its first '=' only, so "button:Shout=" gives an empty value.
            // Every entry must contain '=', because p[1] is read unconditionally.
            var values = form.Select(pair => pair.Split(new[] { '=' }, 2)).Select(p => new KeyValuePair<string, string>(p[0], p[1]));
            return _site.Send(HttpMethod.Post, path, content: new FormUrlEncodedContent(values)).Content.ReadAsStringAsync().Result;
        }

        // Page 20: plugins with output cache durations of 60 (cache-60), 0 (cache-0) and 1 second (cache-1),
        // and Broken (broken-60, 60 seconds), whose view throws after it set its ErrorHtml.
        [Fact]
        public void AnonymousOutputCacheServesTheFirstRenderUntilItExpiresAndNeverWithDurationZero()
        {
            var first = _site.Get("/plugin-cache");
            // 1.5 seconds outlasts the 1-second cache of cache-1, but not the 60 seconds of
            // cache-60 or broken-60.
            Thread.Sleep(1500);
            var second = _site.Get("/plugin-cache");

            Assert.Equal(Stamp(first, "cache-60"), Stamp(second, "cache-60"));
            // The marker's key is plugin 20 with language 1, and it shows that cache-60's output
            // was served from the cache.
            Assert.Contains("<!--From Cache :PagePluginOutputCache_20_1 LastUpdateDate :", second);
            Assert.NotEqual(Stamp(first, "cache-0"), Stamp(second, "cache-0"));
            // A duration of 0 never stores output, so no marker for plugin 21 appears.
            Assert.DoesNotContain("PagePluginOutputCache_21_", second);
            Assert.NotEqual(Stamp(first, "cache-1"), Stamp(second, "cache-1"));
            Assert.Contains("<p class=\"error\">Sample plugin is not available</p>", second);
            // Broken still shows its ErrorHtml, but its failed render left no cache entry for
            // plugin 34.
            Assert.DoesNotContain("PagePluginOutputCache_34_", second);
        }

        // Page 20's greeting-1 shows its stored Greeting and is cached for 1 second.
        [Fact]
        public void CachedPluginActionRunsAgainOnceItsOutputHasExpired()
        {
            Assert.Contains(">Cached greeting</div>", _site.Get("/plugin-cache"));
            // This changes the Value column of the PagePluginProperty row with Id 22, which
            // greeting-1 shows.
            _site.Send(HttpMethod.Post, "/DataSource/DataSource", content: new StringContent("{\"Action\":2,\"Lists\":[{\"Name\":\"PagePluginProperty\"}],\"Columns\":[{\"Name\":\"Value\",\"Value\":\"Changed greeting\"}],\"Filters\":[{\"Name\":\"Id\",\"Value\":22}]}", System.Text.Encoding.UTF8, "application/json"));
            // After 1.5 seconds greeting-1's 1-second output has expired, so its action runs again
            // and reads the new value.
            Thread.Sleep(1500);

            Assert.Contains(">Changed greeting</div>", _site.Get("/plugin-cache"));
        }

        // Page 21 is parametrized: by-path is output-cache-parametrized, by-language is not.
        [Fact]
        public void ParametrizedPluginOnParametrizedPageIsCachedPerPath()
        {
            var a = _site.Get("/plugin-cache-param/a");
            var b = _site.Get("/plugin-cache-param/b");

            // by-path's key ends in the request path, so /a and /b are cached apart. A repeated /a
            // then returns /a's first stamp.
            Assert.Contains("From Cache :PagePluginOutputCache_23_/plugin-cache-param/b ", b);
            Assert.NotEqual(Stamp(a, "by-path"), Stamp(b, "by-path"));
            Assert.Equal(Stamp(a, "by-path"), Stamp(_site.Get("/plugin-cache-param/a"), "by-path"));
            // by-language's key ends in the language (1), so /a and /b share one cached output and
            // the same stamp.
            Assert.Contains("From Cache :PagePluginOutputCache_24_1 ", b);
            Assert.Equal(Stamp(a, "by-language"), Stamp(b, "by-language"));
        }

        // Page 22: the Exclusive action picks its result by the "kind" query value; a Stamp plugin sits beside it.
        [Fact]
        public void ExclusiveResultTakesOverTheWholeResponse()
        {
            var json = _site.Send(HttpMethod.Get, "/exclusive?kind=json");
            // With kind=json, the Exclusive action's JSON is the entire response, and no page is
            // built around it.
            Assert.Equal("application/json", json.Content.Headers.ContentType.MediaType);
            Assert.Equal("{\"exclusive\":\"json\"}", json.Content.ReadAsStringAsync().Result);

            var redirect = _site.Send(HttpMethod.Get, "/exclusive?kind=redirect");
            // A redirect result becomes a 302 Found with the plugin's standalone URL as its
            // Location.
            Assert.Equal(HttpStatusCode.Found, redirect.StatusCode);
            Assert.Equal("/standalone/Sample/Hello/Locale", redirect.Headers.Location.OriginalString);

            // Without kind, the page renders normally with its layout and the Stamp plugin beside
            // the action.
            var page = _site.Get("/exclusive");
            Assert.Contains("<title>Exclusive</title>", page);
            Stamp(page, "beside");
        }

        [Fact]
        public void OnlyFileJsonContentPartialViewJavaScriptAndRedirectToRouteResultsAreExclusive()
        {
            var exclusive = new ActionResult[]
            {
                new FileContentResult(new byte[0], "text/plain"), new JsonResult(), new ContentResult(), new PartialViewResult(),
                new JavaScriptResult(), new RedirectToRouteResult(new RouteValueDictionary())
            };
            // These results render into the plugin's slot. A plain RedirectResult stays in the
            // slot, unlike RedirectToRouteResult.
            var inSlot = new ActionResult[] { new ViewResult(), new EmptyResult(), new RedirectResult("/x"), new HttpStatusCodeResult(404) };

            Assert.All(exclusive, result => Assert.True(PluginActionResultExecutor.IsExclusiveResult(result), result.GetType().Name));
            Assert.All(inSlot, result => Assert.False(PluginActionResultExecutor.IsExclusiveResult(result), result.GetType().Name));
        }

        // Page 23: two Form plugins, form-a and form-b, whose forms post to Send.
        [Fact]
        public void PostedFormRunsItsPluginsNamedActionAndTheButtonCanPickAnother()
        {
            // On a GET, each form carries a hidden posturl of plugin, controller, action and uniq
            // id.
            Assert.Contains("<input type=\"hidden\" name=\"posturl\" value=\"Sample.Hello.Send.form-b\" />", _site.Get("/form"));

            var sent = Post("/form", "posturl=Sample.Hello.Send.form-a", "name=Alice");
            // Only form-a, named in posturl, runs Send on POST. Form-b stays on GET and keeps its
            // own posturl.
            Assert.Contains("<div class=\"sent\">POST Alice</div>", sent);
            Assert.Contains("value=\"Sample.Hello.Send.form-b\"", sent);
            Assert.Contains("<form method=\"post\" data-method=\"GET\">", sent);

            // The "button:Shout" field makes form-b run another action, which upper-cases the name
            // ("Bob" becomes "BOB").
            var shouted = Post("/form", "posturl=Sample.Hello.Send.form-b", "name=Bob", "button:Shout=");
            Assert.Contains("<div class=\"sent\">POST BOB</div>", shouted);
            Assert.Contains("value=\"Sample.Hello.Send.form-a\"", shouted);
        }

        [Fact]
        public void PostUrlOfAnotherUniqIdOrWithFewerThanFourPartsLeavesEveryPluginOnGet()
        {
            // A uniq id that is on no plugin, and a posturl of only three parts, both leave every
            // plugin on GET, so both forms report GET.
            foreach (var postUrl in new[] { "Sample.Hello.Send.form-c", "Sample.Hello.Send" })
            {
                var html = Post("/form", "posturl=" + postUrl, "name=Alice");
                Assert.DoesNotContain("class=\"sent\"", html);
                Assert.Equal(2, Regex.Matches(html, "data-method=\"GET\"").Count);
            }
        }

        // Page 24: the Links view uses Html.PluginHtml(), Url.PluginUrl() and Ajax.PluginAjax().
        [Fact]
        public void PluginHelpersBuildUrlsFromThePluginRouteTable()
        {
            var html = _site.Get("/links");

            // The helpers build URLs as /plugins/{controller}/{action}, without the plugin's name.
            Assert.Contains("<a href=\"/plugins/Hello/Form\">Form</a>", html);
            Assert.Contains("<span class=\"url\">/plugins/Hello/Send</span>", html);
            Assert.Contains("<a href=\"/plugins/Hello/Stamp\" onclick=", html);
        }

        [Fact]
        public void PluginHelpersThrowOutsideAPlugin()
        {
            // The route data holds no plugin, so each helper throws. All four throw the same
            // message, the one quoted below.
            var httpContext = new HttpContextWrapper(new HttpContext(new HttpRequest("", "http://site-a.test/", ""), new HttpResponse(TextWriter.Null)));
            var viewContext = new ViewContext { RequestContext = new RequestContext(httpContext, new RouteData()), ViewData = new ViewDataDictionary() };
            var container = new ViewDataContainer();

            foreach (var use in new Action[]
            {
                () => new HtmlHelper(viewContext, container).PluginHtml(),
                () => new HtmlHelper(viewContext, container).PostUrl(),
                () => new UrlHelper(viewContext.RequestContext).PluginUrl(),
                () => new AjaxHelper(viewContext, container).PluginAjax()
            })
            {
                Assert.Equal("PluginHtml extension method can only be use in Plugin", Assert.Throws<Exception>(use).Message);
            }
        }

        [Fact]
        public void StandaloneRouteRunsOnePluginActionWithTheRequestedOrDefaultLanguage()
        {
            // The Language query value reaches the action. Without it the language is "tr". Trim
            // drops the whitespace around the view's output.
            Assert.Equal("<div class=\"locale\">Language: en</div>", _site.Get("/standalone/Sample/Hello/Locale?Language=en").Trim());
            Assert.Equal("<div class=\"locale\">Language: tr</div>", _site.Get("/standalone/Sample/Hello/Locale").Trim());
        }

        // Page 25: the Assets view adds /Scripts/site.js and sample.js, then /Scripts/site.js again;
        // sample.css, /Content/site.css, then sample.css again.
        [Fact]
        public void PluginScriptsAndStylesGiveOneTagPerFileInTheOrderAdded()
        {
            var html = _site.Get("/assets");
            var tags = Regex.Matches(html, "<(script src|link href)=\"[^\"]+\"").Cast<Match>().Select(m => m.Value).ToArray();

            // A file added a second time gives no second tag. The tags appear in the order each
            // file was first added, scripts before styles.
            Assert.Equal(new[]
            {
                "<script src=\"/Scripts/site.js\"", "<script src=\"/Modules/Plugins/Sample/sample.js\"",
                "<link href=\"/Modules/Plugins/Sample/sample.css\"", "<link href=\"/Content/site.css\""
            }, tags);
        }

        // Page 26: props-stored has stored Greeting and Footer; props-none has none. In plugin.json
        // Greeting defaults to null and Footer to "Sample footer".
        [Fact]
        public void PluginPropertyIsItsStoredValueElseItsDefault()
        {
            var html = _site.Get("/props");

            // Stored values win for props-stored. For props-none, Greeting's null default renders
            // as nothing and Footer falls back to "Sample footer".
            Assert.Contains("<div class=\"props\">Stored greeting|Stored footer</div>", html);
            Assert.Contains("<div class=\"props\">|Sample footer</div>", html);
        }

        [Fact]
        public void CacheKeysVaryByPathOnlyWhenPageAndPluginAreBothParametrized()
        {
            // DependencyResolver.Current and HttpContext.Current are process-wide, so both are
            // saved and put back in finally for the sake of the other tests.
            var previousResolver = DependencyResolver.Current;
            var previousContext = HttpContext.Current;
            Page_Context pageContext = null;
            // The resolver lambda reads the pageContext variable on each call, so assigning
            // pageContext later changes what Page_Context resolves to.
            DependencyResolver.SetResolver(type => type == typeof(Page_Context) ? pageContext : null, type => new object[0]);
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://site-a.test/news/2024/x", ""), new HttpResponse(TextWriter.Null));
            try
            {
                var plugin = new PagePluginViewModel { Id = 42 };
                // While no Page_Context resolves, the output cache key is "".
                Assert.Equal("", PluginActionResultExecutor.OutputCacheKey(plugin));

                pageContext = new Page_Context();
                foreach (var page in new[] { false, true })
                {
                    foreach (var parametrizedPlugin in new[] { false, true })
                    {
                        pageContext.Page = new Page { PageModel = new PageViewModel { IsParametrized = page, SiteLanguageId = 3 } };
                        plugin.IsOutputCacheParametrized = parametrizedPlugin;
                        // Only when both the page and the plugin are parametrized does the key use
                        // the request path ("/news/2024/x"). Otherwise it uses SiteLanguageId 3,
                        // which gives suffix "42_3" for plugin 42.
                        var suffix = page && parametrizedPlugin ? "42_/news/2024/x" : "42_3";

                        Assert.Equal("PagePluginOutputCache_" + suffix, PluginActionResultExecutor.OutputCacheKey(plugin));
                        // The plugin cache key shares the same suffix and differs only in its
                        // "PagePluginCache_" prefix.
                        Assert.Equal("PagePluginCache_" + suffix, new PluginControllerActionInvoker().CacheKey(plugin));
                    }
                }
            }
            finally
            {
                HttpContext.Current = previousContext;
                DependencyResolver.SetResolver(previousResolver);
            }
        }
    }
}
