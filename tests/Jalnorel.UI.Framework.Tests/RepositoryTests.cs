/*
 * Exercises the membership, user, role, token, client and generic repositories against the live
 * store. Each test seeds its own rows with TalnovioObject inserts, then reads them back through
 * the repository under test. Row turns alternating column/value pairs into an insert and returns
 * its out parameters, from which ContentId() or InsertedId() take the new key. Member adds a
 * random Email, UserName and hashed password under any extra pairs. Random suffixes from U keep
 * lookups by email, name, slug or title from hitting rows that other tests or earlier runs left
 * behind, so no cleanup is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JALNOREL.Common;
using JALNOREL.Common.Constans;
using JALNOREL.Common.Exceptions;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.DbModels;
using JALNOREL.Common.Models.Enumeration;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Result;
using JALNORELServiceLibrary;
using Jalnorel.Sdk;
using Jalnorel.UI.Framework.Repository;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    /// <summary>The repositories in-process on the Jalnorel.Sdk store; each test seeds unique rows of its own.</summary>
    public class RepositoryTests
    {
        /// <summary>
        /// Row shape for the generic repository tests; the Add test checks that CreatedBy is filled
        /// from UpdatedBy.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public Guid? CreatedBy { get; set; }
            public Guid? UpdatedBy { get; set; }
        }

        /// <summary>
        /// Adds no overrides, so the tests reach GenericRepository&lt;Item&gt; itself, reading the
        /// same Item table that Row writes to.
        /// </summary>
        private class Items : GenericRepository<Item> { }

        /// <summary>
        /// xUnit creates a new class instance for every test, so these repositories are created
        /// afresh each time.
        /// </summary>
        private readonly MembershipRepository<Membership> _members = new MembershipRepository<Membership>();
        private readonly UserRepository _users = new UserRepository();
        private readonly RoleRepository _roles = new RoleRepository();
        private readonly TokenRepository _tokens = new TokenRepository();

        /// <summary>
        /// Twelve hex characters of a new Guid, such as "3f2a9c1b7d4e", enough to make a seeded
        /// email, name or title unique.
        /// </summary>
        private static string U() => Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>
        /// Uppercase hex of the MD5 of the UTF-8 bytes, the form seeded as Password; lookups given
        /// the plain text must hash it the same way to match.
        /// </summary>
        private static string Md5(string s) =>
            string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("X2")));

        /// <summary>
        /// Pairs consecutive strings into KeyValue items, so ("email", e, "title", t) gives two
        /// entries; an odd trailing string is dropped because kv.Length / 2 rounds down.
        /// </summary>
        private static List<KeyValue> Form(params string[] kv) =>
            Enumerable.Range(0, kv.Length / 2).Select(i => new KeyValue { Key = kv[2 * i], Value = kv[2 * i + 1] }).ToList();

        /// <summary>
        /// kv alternates column name and value: each name must be a string or the cast throws, and
        /// an odd-length kv throws on the last name.
        /// </summary>
        private static Dictionary<string, object> Row(string table, params object[] kv)
        {
            var insert = TalnovioObject.Insert(table);
            for (var i = 0; i < kv.Length; i += 2) insert.Column((string)kv[i], kv[i + 1]);
            return insert.Execute().OutParameters;
        }

        /// <summary>
        /// Extra pairs are appended after the random defaults, and the member is then read back by
        /// its new ContentId.
        /// </summary>
        private Membership Member(params object[] kv) => _members.Select(Row("Membership",
            new object[] { "Email", U() + "@m.test", "UserName", "u" + U(), "Password", Md5("secret") }.Concat(kv).ToArray()).ContentId());

        [Fact]
        public void MemberIsFoundByEmailOrUserNameWithTheMd5OfThePassword()
        {
            var m = Member();
            // Both the email and the user name work as the login, each taking the plain password.
            Assert.Equal(m.ContentId, _members.Select(m.Email, "secret")?.ContentId);
            Assert.Equal(m.ContentId, _members.Select(m.UserName, "secret")?.ContentId);
            // A wrong password gives null, not an exception.
            Assert.Null(_members.Select(m.Email, "wrong"));
        }

        [Fact]
        public void MemberIsFoundByContentId()
        {
            var email = U() + "@m.test";
            // A row with only an Email is enough to be found, and a fresh Guid must give null.
            Assert.Equal(email, _members.Select(Row("Membership", "Email", email).ContentId())?.Email);
            Assert.Null(_members.Select(Guid.NewGuid()));
        }

        [Fact]
        public void MemberIsFoundByEmail()
        {
            var m = Member();
            Assert.Equal(m.ContentId, _members.Select(m.Email)?.ContentId);
            Assert.Null(_members.Select(U() + "@m.test"));
        }

        [Fact]
        public void MemberIsFoundByFacebookOrTwitterId()
        {
            var m = Member("FacebookId", "f" + U(), "TwitterId", "t" + U());
            Assert.Equal(m.ContentId, _members.Select(SocialProvider.Facebook, m.FacebookId)?.ContentId);
            Assert.Equal(m.ContentId, _members.Select(SocialProvider.Twitter, m.TwitterId)?.ContentId);
        }

        [Fact]
        public void InsertRefusesAUsedEmailUserNameTwitterIdOrFacebookIdWithItsAlert()
        {
            var m = Member("FacebookId", "f" + U(), "TwitterId", "t" + U());
            // Form keys are lower case, unlike the column names Row uses; each unique field is
            // tried on its own against m's existing value.
            foreach (var (key, value, alert) in new[] { ("email", m.Email, "Mail adresi kullanılıyor"),
                ("username", m.UserName, "Kullanıcı adı kullanılıyor"), ("twitterid", m.TwitterId, "TwitterId kullanılıyor"),
                ("facebookid", m.FacebookId, "FacebookId kullanılıyor") })
            {
                var title = U();
                // A fresh title for every attempt lets the next check tell whether this refused
                // insert wrote anything.
                var result = _members.Insert(Form(key, value, "title", title));
                Assert.Equal(ResultType.Unsuccessful, result.ResultType);
                Assert.Equal(alert, result.Alerts.Single().Message);
                Assert.False(_members.GetQuery().Where("Title", title).Any());
            }
        }

        [Fact]
        public void InsertAddsTheMemberTitledByItsUserNameOrElseItsEmail()
        {
            // Without a username the title falls back to the email; with one, the user name wins.
            string email = U() + "@m.test", email2 = U() + "@m.test", name = "u" + U();
            Assert.Equal(ResultType.Successful, _members.Insert(Form("email", email)).ResultType);
            Assert.Equal(email, _members.Select(email)?.Title);
            _members.Insert(Form("email", email2, "username", name));
            Assert.Equal(name, _members.Select(email2)?.Title);
        }

        [Fact]
        public void UpdateWithFormValuesChangesOnlyThatMember()
        {
            Membership m = Member(), other = Member();
            Assert.Equal(ResultType.Successful, _members.Update(Form("title", "Changed"), m.ContentId.Value).ResultType);
            Assert.Equal("Changed", _members.Select(m.ContentId.Value).Title);
            // other was seeded with no Title, so a null here proves the update touched only m.
            Assert.Null(_members.Select(other.ContentId.Value).Title);
        }

        [Fact]
        public void UpdateMemberWritesTheChangedMember()
        {
            var m = Member();
            // The member is found under its new email with its old user name, so UpdateMember
            // wrote the changed field in place.
            m.Email = U() + "@m.test";
            Assert.Equal(ResultType.Successful, _members.UpdateMember(m).ResultType);
            Assert.Equal(m.UserName, _members.Select(m.Email)?.UserName);
        }

        [Fact]
        public void DeleteRemovesTheMemberAndAnUnknownIdGivesAnAlert()
        {
            var id = Member().ContentId.Value;
            Assert.Equal(ResultType.Successful, _members.Delete(id).ResultType);
            Assert.Null(_members.Select(id));
            // A second delete of the same id must report the missing member as an alert, not
            // throw.
            var result = _members.Delete(id);
            Assert.Equal(ResultType.Unsuccessful, result.ResultType);
            Assert.Equal("Üye bulunamadı", result.Alerts.Single().Message);
        }

        [Fact]
        public void SelectWithAllColumnsGivesTheMemberWithoutTheHiddenColumns()
        {
            // Every hidden column gets a value, so a missing property in the JSON means it was
            // left out, not that it was empty.
            var m = Member("Title", "T " + U(), "SiteLanguageId", Guid.NewGuid(), "CreatedBy", Guid.NewGuid(), "UpdatedBy", Guid.NewGuid());
            var json = JObject.Parse(_members.SelectWithAllColumns(m.ContentId.ToString()));
            // Property names are matched case-insensitively, so the test does not depend on how
            // the JSON is cased.
            JToken Get(string name) => json.GetValue(name, StringComparison.OrdinalIgnoreCase);
            Assert.Equal((m.Email, m.ContentId), ((string)Get("Email"), (Guid?)Get("ContentId")));
            foreach (var hidden in new[] { "Id", "Title", "Slug", "Password", "SiteLanguageId", "CreatedBy", "CreateDate", "UpdatedBy" })
                Assert.Null(Get(hidden));
        }

        [Fact]
        public void UserIsFoundByUserName()
        {
            var name = "u" + U();
            // A user's name is stored in Title, and the repository's Id is the row's ContentId.
            var id = Row("User", "Title", name, "Email", name + "@u.test").ContentId();
            var user = _users.SelectUserByUserName(name);
            Assert.Equal(id, user?.Id);
            Assert.Equal(name + "@u.test", user.Email);
        }

        [Fact]
        public void UserIsFoundById()
        {
            var row = Row("User", "Title", "u" + U());
            // SelectUserById takes the inserted row id, while the User it returns carries the
            // ContentId as Id.
            Assert.Equal(row.ContentId(), _users.SelectUserById(row.InsertedId())?.Id);
        }

        [Fact]
        public void InsertUserGivesTheNewUserReadBack()
        {
            string name = "u" + U();
            var admin = Guid.NewGuid();
            var user = _users.InsertUser(new User { Title = name, Password = "x", IsActive = true, CreatedBy = admin });
            Assert.NotEqual(Guid.Empty, user.Id);
            // Reading the user back by name must give the same Id, and CreatedBy and IsActive must
            // survive the round trip.
            Assert.Equal((_users.SelectUserByUserName(name)?.Id, (Guid?)admin, true), (user.Id, user.CreatedBy, user.IsActive));
        }

        [Fact]
        public void SelectUserNeedsTheMd5OfThePassword()
        {
            var name = "u" + U();
            var id = Row("User", "Title", name, "Password", Md5("pw")).ContentId();
            Assert.Equal(id, _users.SelectUser(name, "pw")?.Id);
            Assert.Null(_users.SelectUser(name, "wrong"));
        }

        [Fact]
        public void InsertUserRoleLinksTheUserToTheRole()
        {
            Guid user = Guid.NewGuid(), role = Guid.NewGuid();
            // Random user and role Guids are linked without matching rows, so the link is written
            // without looking those rows up.
            var link = _users.InsertUserRole(user, role);
            Assert.True(link.Id > 0);
            Assert.Equal((user, role), (link.UserId, link.RoleId));
        }

        [Fact]
        public void RoleIsFoundBySlug()
        {
            var slug = "r" + U();
            // The role's Name is read from the Title column.
            var id = Row("Role", "Title", "Role " + slug, "Slug", slug, "IsActive", true).ContentId();
            var role = _roles.SelectRole(slug);
            Assert.Equal((id, "Role " + slug, true), (role.Id, role.Name, role.IsActive));
            Assert.Null(_roles.SelectRole("r" + U()));
        }

        [Fact]
        public void InsertStoresTheRole()
        {
            var slug = "r" + U();
            // RoleRepository.Insert reports a ResultCode, whereas the membership methods report a
            // ResultType.
            Assert.Equal(ResultCode.Successful, _roles.Insert(new Role { Title = slug, Slug = slug, IsActive = true }).ResultCode);
            var role = _roles.SelectRole(slug);
            Assert.Equal((slug, true), (role?.Name, role.IsActive));
            Assert.NotEqual(Guid.Empty, role.Id);
        }

        [Fact]
        public void SelectRoleByUserGivesTheUsersActiveRolesOfTheDefaultLanguage()
        {
            // Sets the shared default site language to the "tr" language, which must already exist
            // in the store; the setting stays changed after this test.
            var lang = SettingContext.Current.DefaultSiteLanguageId =
                ServiceHelper<ISiteManagerService>.Use(s => s.GetSiteLanguagesBySlug("tr")).ContentId;
            Guid Role(bool active, Guid language) => Row("Role", "Title", "r" + U(), "IsActive", active, "SiteLanguageId", language).ContentId();
            Guid user = Guid.NewGuid(), mine = Role(true, lang);
            // The user gets an active default-language role (mine), an inactive one, and an active
            // role of another language; only mine may come back.
            foreach (var role in new[] { mine, Role(false, lang), Role(true, Guid.NewGuid()) }) _users.InsertUserRole(user, role);
            // An active default-language role that is never linked must also be left out.
            Role(true, lang);
            Assert.Equal(new[] { mine }, _roles.SelectRoleByUser(user).Select(r => r.Id));
        }

        [Fact]
        public void InsertedTokenGetsItsIdAndContentIdAndIsFound()
        {
            var token = _tokens.Insert(new Token { ClientId = U(), UserId = Guid.NewGuid() });
            // Find takes the ContentId as a string, so Insert must have filled ContentId as well
            // as Id.
            var found = _tokens.Find(token.ContentId?.ToString());
            Assert.True(token.Id > 0);
            Assert.Equal((token.Id, token.ClientId, token.UserId), (found.Id, found.ClientId, found.UserId));
        }

        [Fact]
        public void DeleteRemovesOnlyThatTokenAndIsFalseWhenThereIsNone()
        {
            string Insert() => _tokens.Insert(new Token { ClientId = U() }).ContentId.ToString();
            string a = Insert(), b = Insert();
            Assert.True(_tokens.Delete(a));
            Assert.Null(_tokens.Find(a));
            Assert.NotNull(_tokens.Find(b));
            // Deleting an already removed token gives false rather than an exception.
            Assert.False(_tokens.Delete(a));
        }

        [Fact]
        public void FindClientGivesTheClientOfTheId()
        {
            var secret = U();
            var id = Row("Client", "Title", "c" + U(), "Secret", secret).ContentId();
            Assert.Equal(secret, new ClientRepository().FindClient(id.ToString())?.Secret);
            Assert.Null(new ClientRepository().FindClient(Guid.NewGuid().ToString()));
        }

        [Fact]
        public void GetAllGivesEveryRow()
        {
            string a = U(), b = U();
            Row("Item", "Title", a);
            Row("Item", "Title", b);
            // GetAll also returns rows from other tests, so only containment is checked.
            var titles = new Items().GetAll().Select(i => i.Title).ToList();
            Assert.Contains(a, titles);
            Assert.Contains(b, titles);
        }

        [Fact]
        public void AddWritesOnlyTheChangedPropertiesWithTheUserAsCreator()
        {
            var user = Guid.NewGuid();
            // Only Title and UpdatedBy are set; the test expects Add to write UpdatedBy as the
            // creator.
            var id = new Items().Add(new Item { Title = U(), UpdatedBy = user }).OutParameters.InsertedId();
            var item = new Items().GetQuery().Where("Id", id).FirstOrDefault<Item>();
            Assert.True(id > 0);
            Assert.Equal(user, item?.CreatedBy);
        }

        [Fact]
        public void UpdateFindsTheRowByIdWhenThereIsNoContentIdAndThrowsWithoutEither()
        {
            var token = _tokens.Insert(new Token { ClientId = U(), UserId = Guid.NewGuid() });
            // changed has the Id but no ContentId, so Update must locate the row by Id alone.
            var changed = new Token { Id = token.Id, ClientId = U(), UserId = token.UserId };
            Assert.Equal(ResultCode.Successful, _tokens.Update(changed).ResultCode);
            Assert.Equal(changed.ClientId, _tokens.Find(token.ContentId.ToString())?.ClientId);
            // With neither Id nor ContentId there is no row to target, and Update throws.
            Assert.Throws<JalnorelException>(() => _tokens.Update(new Token { ClientId = U() }));
        }

        [Fact]
        public void ExecutionRunsAJSonObject()
        {
            var id = Row("Item", "Title", U()).ContentId();
            // An update that sets Title to "Run" on the Item row whose ContentId is id, run
            // through Execution rather than a typed method.
            var json = new JSonObject { Action = ActionType.Update, Lists = { new List("Item") },
                Filters = { new Filter("ContentId", Operator.Equal, id) }, Columns = { new Column("Title", "Title", "Run") } };
            Assert.Equal(ResultCode.Successful, new Items().Execution(json).ResultCode);
            Assert.Equal("Run", new Items().GetQuery().Where("ContentId", id).FirstOrDefault<Item>().Title);
        }
    }
}
