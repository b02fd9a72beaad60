/*
 * These tests drive the site over HTTP to check sign-in, the editor overlay on plugins, the admin
 * menus and role-based authorization. SignIn posts the login form, and DataSource posts a JSON
 * command to the data-source route and returns the response text. A test that needs a second user
 * creates another Site and signs in there, so the two sign-ins stay apart. xUnit builds a new
 * EditorTests for every test, so each test starts with its own _site.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Mvc;
using System.Web.Routing;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.UI.Framework.Services;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// The tests rely on a Site keeping its sign-in between requests: a SignIn call is followed
        /// by plain Get calls that expect the signed-in page.
        /// </summary>
        private readonly Site _site = new Site();

        /// <summary>
        /// This posts UserName and Password as form fields to the login route. Passing another Site
        /// signs that one in instead of _site. The raw response is returned so that callers can
        /// check the status: a wrong or empty password gives Unauthorized.
        /// </summary>
        private HttpResponseMessage SignIn(string password, Site site = null, string userName = "admin")
        {
            return (site ?? _site).Send(HttpMethod.Post, "/Auth/Account/Login", content: new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "UserName", userName }, { "Password", password }
            }));
        }

        /// <summary>
        /// The JSON is sent as application/json, and the body is read synchronously through
        /// .Result, so the test blocks until the server answers.
        /// </summary>
        private string DataSource(string json)
        {
            return _site.Send(HttpMethod.Post, "/DataSource/DataSource", content: new StringContent(json, System.Text.Encoding.UTF8, "application/json"))
                .Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Links the example's "editor" user to the "editor" role that the start inserted, and signs it in.
        /// </summary>
        private Site SignInLinkedEditor()
        {
            // This filters the Role list by Slug "editor". The response text is then searched for
            // the row's ContentId.
            var role = DataSource("{\"Action\":0,\"Lists\":[{\"Name\":\"Role\"}],\"Filters\":[{\"Name\":\"Slug\",\"Value\":\"editor\"}]}");
            // When no "ContentId" string is found, the group's Value is empty, and the link row
            // below would be stored with an empty RoleId.
            var roleId = Regex.Match(role, "\"ContentId\":\"([^\"]+)\"").Groups[1].Value;
            // This adds a UserRole row that pairs the given user id with the role's ContentId.
            DataSource("{\"Action\":1,\"Lists\":[{\"Name\":\"UserRole\"}],\"Columns\":[{\"Name\":\"UserId\",\"Value\":\"b0000000-0000-4000-8000-000000000002\"},{\"Name\":\"RoleId\",\"Value\":\"" + roleId + "\"}]}");
            // A separate Site signs the editor in without replacing the admin sign-in that other
            // tests keep on _site.
            var editor = new Site();
            Assert.Equal(HttpStatusCode.OK, SignIn("editor123", editor, "editor").StatusCode);
            return editor;
        }

        /// <summary>
        /// The key ends in 50_1: going by the key format checked in PluginTests, that is page
        /// plugin 50 with site language 1 on a page that is not parametrized. Match.Value is empty
        /// when the marker is missing, which is why the test asserts it is not "".
        /// </summary>
        private static string CacheComment(string html)
        {
            return Regex.Match(html, "<!--From Cache :PagePluginOutputCache_50_1 LastUpdateDate :[^>]*-->").Value;
        }

        [Fact]
        public void SignInSetsTheAccountAndRefusesAWrongPassword()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, SignIn("wrong").StatusCode);
            // An empty password is refused as well. The login action does not look the user up
            // when the password is empty.
            Assert.Equal(HttpStatusCode.Unauthorized, SignIn("").StatusCode);
            // Before sign-in the page carries no user span, so the later Contains check proves the
            // sign-in changed the page.
            Assert.DoesNotContain("<span class=\"user\">admin</span>", _site.Get("/about"));

            Assert.Equal(HttpStatusCode.OK, SignIn("admin123").StatusCode);
            Assert.Contains("<span class=\"user\">admin</span>", _site.Get("/about"));
        }

        [Fact]
        public void SignedInEditorSeesEachPluginLiveInItsOverlayAndExpiresItsCache()
        {
            // A separate, never signed-in Site sees the normal cached output, apart from the
            // admin's view on _site.
            var anonymous = new Site();
            var cached = CacheComment(anonymous.Get("/editable"));
            Assert.NotEqual("", cached);
            // Sleeping past a second leaves the marker unchanged. Because the marker embeds
            // LastUpdateDate, an unchanged marker shows the output came from the cache and was not
            // rendered again.
            Thread.Sleep(1100);
            Assert.Equal(cached, CacheComment(anonymous.Get("/editable")));

            SignIn("admin123");
            var html = _site.Get("/editable");
            // A signed-in editor gets each plugin wrapped in a pen span that carries its id, name,
            // path, cache duration (60) and success flag.
            Assert.Matches("<span class=\"talnovio-pen\" id=\"pen-50\" data-plugin=\"Sample\" data-path=\"~/Modules/Plugins/Sample\"[^>]*data-cache=\"60\" data-success=\"true\">Sample</span>\\s*<div class=\"hello\"", html);
            // After the plugin's markup, a script pushes the plugin's cache details, including
            // PagePluginCache and RenderingDuration, onto window.talnovioPens.
            Assert.Matches("</div>\\s*<script>\\(window.talnovioPens = window.talnovioPens \\|\\| \\[\\]\\).push\\(\\{\"PagePluginId\":50,\"PluginName\":\"Sample\".*\"OutputDuration\":60.*\"IsSuccessful\":true,\"PagePluginCache\":\\{.*\"RenderingDuration\":\"\\d+\"\\}\\);</script>", html);

            // A different marker for the anonymous visitor after the admin's render shows that the
            // editor view expired the cached entry, so it was rendered afresh.
            var fresh = CacheComment(anonymous.Get("/editable"));
            Assert.NotEqual("", fresh);
            Assert.NotEqual(cached, fresh);
        }

        [Fact]
        public void AdminMenusShowTheItemsOfTheUsersRolesAndMarkTheCurrentOne()
        {
            SignIn("admin123");

            // The admin's roles list Dashboard but not Editor desk. No item counts as current on
            // /about, because that page is not a plugin action.
            var page = _site.Get("/about");
            Assert.Contains("<a href=\"/standalone/Sample/Admin\">Dashboard</a>", page);
            Assert.DoesNotContain("Editor desk", page);
            Assert.DoesNotContain("class=\"current\"", page);

            // On the Dashboard's own route, its li gets class "current".
            Assert.Matches("<li class=\"current\">\\s*<a href=\"/standalone/Sample/Admin\">Dashboard</a>", _site.Get("/standalone/Sample/Admin"));
        }

        [Fact]
        public void EachUserSeesTheMenuItemsOfTheirOwnRolesInEitherOrder()
        {
            var editor = SignInLinkedEditor();
            SignIn("admin123");
            // Two rounds check each user's menu after the other user's page has been rendered. A
            // menu shared between users would therefore fail in at least one order.
            for (var round = 0; round < 2; round++)
            {
                var editorPage = editor.Get("/about");
                Assert.Contains(">Editor desk</a>", editorPage);
                Assert.DoesNotContain(">Dashboard</a>", editorPage);

                var adminPage = _site.Get("/about");
                Assert.Contains(">Dashboard</a>", adminPage);
                Assert.DoesNotContain(">Editor desk</a>", adminPage);
            }
        }

        [Fact]
        public void ARoleThatTheStartInsertedGrantsItsActionToAUserLinkedToIt()
        {
            var editor = SignInLinkedEditor();
            // The editor reaches the Editor action only through the UserRole link that
            // SignInLinkedEditor added.
            var response = editor.Send(HttpMethod.Get, "/standalone/Sample/Editor");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("Editor desk", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void RolesOfAuthorizationAttributesExistOnceAndGuardTheirActions()
        {
            // With no filters the command lists every Role row. Single then proves that each role
            // named by an authorization attribute was inserted only once.
            var roles = DataSource("{\"Action\":0,\"Lists\":[{\"Name\":\"Role\"}],\"Filters\":[],\"Columns\":[]}");
            Assert.Single(Regex.Matches(roles, "\"Slug\":\"editor\""));
            Assert.Single(Regex.Matches(roles, "\"Slug\":\"admin\""));

            // Anonymous requests are refused on Admin. After sign-in the admin is allowed on
            // Admin, but still refused on Editor, whose role the admin lacks.
            Assert.NotEqual(HttpStatusCode.OK, _site.Send(HttpMethod.Get, "/standalone/Sample/Admin").StatusCode);
            SignIn("admin123");
            Assert.Equal(HttpStatusCode.OK, _site.Send(HttpMethod.Get, "/standalone/Sample/Admin").StatusCode);
            Assert.NotEqual(HttpStatusCode.OK, _site.Send(HttpMethod.Get, "/standalone/Sample/Editor").StatusCode);
        }

        [Fact]
        public void IsCurrentNeedsThePluginAreaAndNoVisibleChildren()
        {
            var routeData = new RouteData();
            routeData.Values["controller"] = "Admin";
            routeData.Values["action"] = "Index";
            var context = new ControllerContext { RouteData = routeData };
            // Controller and action differ from the route values only in case, so they still
            // match.
            var item = new Item { Controller = "admin", Action = "index" };

            // Without an "area" data token, the item is never current.
            Assert.False(AdministrationMenuService.IsCurrent("Sample", item, context));

            routeData.DataTokens["area"] = "sample";
            // The area "sample" matches the plugin name "Sample" regardless of case, but not the
            // name "Other".
            Assert.True(AdministrationMenuService.IsCurrent("Sample", item, context));
            Assert.False(AdministrationMenuService.IsCurrent("Other", item, context));

            item.Items = new List<Item> { new Item { Visible = true } };
            // A visible child makes the parent not current. Children that are all hidden are
            // ignored.
            Assert.False(AdministrationMenuService.IsCurrent("Sample", item, context));
            item.Items[0].Visible = false;
            Assert.True(AdministrationMenuService.IsCurrent("Sample", item, context));
        }
    }
}
