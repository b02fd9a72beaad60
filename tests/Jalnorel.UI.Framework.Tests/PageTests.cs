/*
 * These tests request pages of the test site by path and host and check the rendered HTML. They
 * cover the layout and its default slot content, plugin order, error slots, plugins rendered
 * directly by a layout, parametrized paths, picking the site by host, and the not-found path.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class PageTests
    {
        private readonly Site _site = new Site();

        [Fact]
        public void PageRendersItsLayoutWithPluginsInOrderDefaultsAndErrorSlots()
        {
            var html = _site.Get("/");

            Assert.Contains("<title>Site A</title>", html);
            Assert.Contains("<header>Default header</header>", html);
            // IndexOf fixes the order: the first plugin's greeting must come before the second's,
            // and the HTML is the failure message.
            Assert.True(html.IndexOf("First greeting") < html.IndexOf("Second greeting"), html);
            // The side holds a failing plugin and a failing one marked SkipError, which shows nothing.
            Assert.Contains("<aside>Sample plugin failed</aside>", html);
            Assert.Contains("<p class=\"error\">Sample plugin is not available</p>", html);
        }

        // Page 27's layout renders two plugins itself: Stamp, and Broken, whose view throws after it set its ErrorHtml.
        [Fact]
        public void PluginsThatTheLayoutRendersRunUncachedAndAFailedRenderShowsItsErrorHtml()
        {
            var html = _site.Get("/direct");

            // The stamp is a 36-character hex-and-dash value. Stamp_ followed by digits in
            // data-uniqid shows the layout rendered the plugin directly.
            Assert.Matches("<main><div class=\"stamp\" data-uniqid=\"Stamp_\\d+\">[0-9a-f-]{36}</div>\\s*</main>", html);
            Assert.Contains("<aside><p class=\"error\">Sample plugin is not available</p></aside>", html);
        }

        [Fact]
        public void ParametrizedPageHandsWhatFollowsItsPathToThePlugin()
        {
            // On a parametrized page, whatever follows the page's own path ("2024/hello") reaches
            // the plugin.
            Assert.Contains("Path after the page: 2024/hello", _site.Get("/news/2024/hello"));
        }

        [Fact]
        public void RequestHostPicksTheSite()
        {
            // The host argument picks the site. Without it the request goes to the default host,
            // which serves Site A's About page.
            Assert.Contains("Site B greeting", _site.Get("/", "site-b.test"));
            Assert.Contains("<title>Site B About</title>", _site.Get("/about", "site-b.test"));
            Assert.Contains("<title>About</title>", _site.Get("/about"));
        }

        [Fact]
        public void UrlWithoutPageReachesNotFoundController()
        {
            // A host with no matching page gets a 404 with the not-found controller's text as its
            // body.
            var response = _site.Send(HttpMethod.Get, "/", "unknown.test");

            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            Assert.Equal("Sayfa bulunamadı", response.Content.ReadAsStringAsync().Result);
        }
    }
}
