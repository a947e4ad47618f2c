/*
 * Drives the list and add/edit pages of the three record kinds through Form and WebSession,
 * reading record ids out of page links and checking results either in the returned HTML or
 * directly in the database through IDataAccess and OleDatabase. Small helpers wrap the recurring
 * posts: a quick search, an image-button click and a postback. Tests that turn rights on or add
 * users, roles or records undo this in finally blocks, since every class of the Site collection
 * shares one database.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MiveRa.BLL;
using BugTracker.Tests.Access;
using MiveRa.DAL;
using MiveRa.UI;
using Xunit;

namespace BugTracker.Tests.Web
{
    /// <summary>
    /// The bug, feature and task pages: the lists (Bugs, Features, Tasks on ListPage.Master) and
    /// the add/edit pages with their attachments, on the sample data.
    /// </summary>
    [Collection("Site")]
    public class RecordPagesTest
    {
        readonly SiteFixture _site;

        public RecordPagesTest(SiteFixture site)
        {
            _site = site;
        }

        static string[] Ids(WebSession browser, string kind)
        {
            // Ids come in page order from each link to the kind's edit page, so a record linked
            // twice appears twice; a page without such links gives an empty array.
            return Regex.Matches(browser.Html, "AddEdit" + kind + "\\.aspx\\?id=(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>The list after a quick search for text in all fields.</summary>
        static void Search(WebSession browser, string text)
        {
            Form.Post(browser, "ctl00$_SearchCtrl$TextBoxKeyword", text, "ctl00$_SearchCtrl$btnGo", "Go");
        }

        /// <summary>Clicks an image button of the page by the end of its name.</summary>
        static byte[] Click(WebSession browser, string name)
        {
            // Finds the full field name ending in $ plus the given name; image buttons post the
            // click position as name.x and name.y, and any values serve. The returned bytes are
            // the response, such as a download.
            name = Regex.Match(browser.Html, "name=\"([^\"]*\\$" + name + ")\"").Groups[1].Value;
            return Form.Post(browser, name + ".x", "1", name + ".y", "1");
        }

        static void PostBack(WebSession browser, string target, params string[] changes)
        {
            Form.Post(browser, new[] { "__EVENTTARGET", target }.Concat(changes).ToArray());
        }

        [Theory]
        [InlineData("Bug")]
        [InlineData("Feature")]
        [InlineData("Task")]
        public void ListPagesSortSearchFilterSwitchProjectAndDelete(string kind)
        {
            // Carol (sample manager) sees two records a page.
            IDataAccess da = AccessDb.Open(_site.Database);
            // Two records a page makes the three records added below span two pages, which the
            // pager checks rely on; the option is saved and the connection closed before the
            // browser logs in.
            long carol = da.GetAllUsers().Cast<User>().First(u => u.LoginName == "Carol").ID;
            UserOption option = da.GetUserOption(carol);
            option.RecNumPerPage = 2;
            da.SetUserOption(carol, option);
            da.Disconnect();
            WebSession browser = _site.LogIn("Carol", "");
            browser.Get(kind + "s.aspx");
            // Three records added through the list's Add button and the edit page.
            Form.Post(browser, "ctl00$btnAdd", "Add");
            for (int i = 1; i <= 3; i++)
                Form.Post(browser, "ctl00$Main$name", "Zeta" + kind + i, i < 3 ? "ctl00$Main$btnSaveAdd" : "ctl00$Main$btnSaveClose", "Save");
            Assert.EndsWith("/" + kind + "s.aspx", browser.Url.AbsolutePath);

            Search(browser, "Zeta" + kind);
            Assert.Contains("Found 3 records", browser.Html);
            // Three matches at two a page gives page 1 of 2.
            Assert.Matches("Page\\s*<span[^>]*>1</span>\\s*of\\s*<span[^>]*>2</span>", browser.Html);
            string[] first = Ids(browser, kind);
            PostBack(browser, "ctl00$_Pager1$btnNext");
            Assert.Matches("Page\\s*<span[^>]*>2</span>", browser.Html);
            // The second page holds exactly one id not shown on the first: the third record.
            Assert.Single(Ids(browser, kind).Except(first));

            // The second column header (Name) sorts one way, then the other.
            PostBack(browser, "ctl00$Main$DataGrid$ctl00$ctl01");
            PostBack(browser, "ctl00$_Pager1$btnFirst");
            string[] ascending = Ids(browser, kind);
            PostBack(browser, "ctl00$Main$DataGrid$ctl00$ctl01");
            Assert.Contains("images/downarrow.gif", browser.Html);
            // After the second click the header shows the down arrow and a different record comes
            // first.
            Assert.NotEqual(ascending[0], Ids(browser, kind)[0]);

            // A saved filter of the sample data, then none again.
            string closed = Regex.Match(browser.Html, "<option value=\"(\\d+)\">Closed<").Groups[1].Value;
            // The drop list posts back with itself as the event target and its new value as the
            // change; none of the new records is Closed, so none are found.
            PostBack(browser, "ctl00$_Filter$droplistFilter", "ctl00$_Filter$droplistFilter", closed);
            Assert.Contains("Found 0 records", browser.Html);
            PostBack(browser, "ctl00$_Filter$droplistFilter", "ctl00$_Filter$droplistFilter", "0");
            Assert.Contains("Found 3 records", browser.Html);

            // The pane: a version, the other project, back to the first project, a category.
            string version = Form.Options(browser.Html, "ctl00$_Projects$dropVersions")[1];
            PostBack(browser, "ctl00$_Projects$dropVersions", "ctl00$_Projects$dropVersions", version);
            Assert.Contains(version + "*", Form.Options(browser.Html, "ctl00$_Projects$dropVersions"));
            string project = Form.Options(browser.Html, "ctl00$_Projects$dropProjects").First(o => o.EndsWith("*")).TrimEnd('*');
            string other = Form.Options(browser.Html, "ctl00$_Projects$dropProjects").Last(o => !o.EndsWith("*"));
            PostBack(browser, "ctl00$_Projects$dropProjects", "ctl00$_Projects$dropProjects", other);
            Assert.Empty(Ids(browser, kind));
            PostBack(browser, "ctl00$_Projects$dropProjects", "ctl00$_Projects$dropProjects", project);
            PostBack(browser, "ctl00$_Projects$Categories", "__EVENTARGUMENT", "sel|0_1");
            Assert.Empty(Ids(browser, kind));
            PostBack(browser, "ctl00$_Projects$Categories", "__EVENTARGUMENT", "sel|0");
            // The event argument sel|0_1 leaves none of the new records shown; sel|0 shows them
            // again, two as the page size allows.
            Assert.Equal(2, Ids(browser, kind).Length);

            // The two records shown are checked and deleted.
            Form.Post(browser, "ctl00_Main_DataGrid", string.Join("\f", Ids(browser, kind)), "ctl00$btnDelete", "Delete");
            Search(browser, "Zeta" + kind);
            Assert.Contains("Found 1 records", browser.Html);
        }

        [Theory]
        [InlineData("Bug", "Admin", SiteFixture.AdminPassword)]
        [InlineData("Feature", "Alice", "")]
        [InlineData("Task", "Alice", "")]
        public void EditPageAddsEditsAssignsAndKeepsAttachments(string kind, string user, string password)
        {
            WebSession browser = _site.LogIn(user, password);
            browser.Get("AddEdit" + kind + ".aspx");
            // Saving with no name must keep the page and show the required-field message.
            Form.Post(browser, "ctl00$Main$btnSaveClose", "Save");
            Assert.Contains("The name is required.", browser.Html);

            // A fixed seed makes the 200000 random bytes the same on each run; the download is
            // later compared against them.
            byte[] file = new byte[200000];
            new Random(7).NextBytes(file);
            // The file goes to the upload field together with the Attach button click.
            Form.Post(browser, "ctl00$Main$ctrlAttachment$_FileUpload", file, "ctl00$Main$ctrlAttachment$btnAdd", "Attach");
            Assert.Contains("upload.bin", browser.Html);
            string assigned = Form.After(browser.Html, "Assigned To");
            // The Assigned To list is given twice, so the record is saved with values 4 and 5 both
            // selected, and the page's earlier selection in that list is dropped.
            Form.Post(browser, "ctl00$Main$name", "Quux" + kind, assigned, "4", assigned, "5", "ctl00$Main$btnSaveClose", "Save");
            Search(browser, "Quux" + kind);
            string id = Ids(browser, kind).Single();
            // The new record names the user who added it as its modifier.
            var db = new OleDatabase();
            db.AccessConnect(_site.Database);
            // Checked in the database directly: the record's ModByUserId must point at the
            // logged-in user.
            Assert.Equal(user, db.CreateTxtCommand("select u.LoginName from " + kind
                + " r inner join [User] u on r.ModByUserId = u.ID where r.ID = " + id).ExecuteScalar());
            db.Disconnect();

            browser.Get("AddEdit" + kind + ".aspx?id=" + id);
            // The list offers values 2 to 5, and exactly 4 and 5 are marked selected.
            Assert.Equal(new[] { "2", "3", "4*", "5*" }, Form.Options(browser.Html, assigned));
            // The status options are kept to compare with the ones offered after the status
            // changes.
            string[] statuses = Form.Options(browser.Html, Form.After(browser.Html, "Status"));
            // The Down button returns the attachment, whose bytes must equal the uploaded file.
            Assert.Equal(file, Click(browser, "Down"));

            // The next status of the workflow, one other user, the attachment removed.
            browser.Get("AddEdit" + kind + ".aspx?id=" + id);
            Click(browser, "Del");
            Assert.DoesNotContain("upload.bin", browser.Html);
            // The second offered status is chosen and the assignment narrowed to value 3, both in
            // one save.
            Form.Post(browser, Form.After(browser.Html, "Status"), statuses[1], assigned, "3", "ctl00$Main$btnSaveClose", "Save");
            browser.Get("AddEdit" + kind + ".aspx?id=" + id);
            string[] now = Form.Options(browser.Html, Form.After(browser.Html, "Status"));
            Assert.Contains(statuses[1] + "*", now);
            // The offered statuses differ once the status has moved on.
            Assert.NotEqual(statuses.Select(s => s.TrimEnd('*')), now.Select(s => s.TrimEnd('*')));
            Assert.Equal(new[] { "2", "3*", "4", "5" }, Form.Options(browser.Html, assigned));
            // With the only attachment deleted, no file grid is rendered.
            Assert.DoesNotContain("ctrlAttachment$_FileGrid", browser.Html);
        }

        [Fact]
        public void EditPagesKeepResolverCategoryOfOtherProjectAndDescriptionAndOfferItsMembers()
        {
            // A bug, a feature and a task added in the other project, category Network; Erin, a
            // member of that project only, with rights and project assignments on.
            WebSession browser = _site.LogIn("Admin", SiteFixture.AdminPassword);
            browser.Get("Bugs.aspx");
            string[] projects = Form.Options(browser.Html, "ctl00$_Projects$dropProjects");
            string other = projects.Last(o => !o.EndsWith("*"));
            IDataAccess da = AccessDb.Open(_site.Database);
            var erin = new User { LoginName = "Erin", UserName = "Erin" };
            da.InsertUser(erin);
            // The new user belongs to the other project only, with the first role, so the pages
            // must still offer it for that project's records while the pane shows the first
            // project.
            da.AssignUserToProjects(erin.ID, new[] { long.Parse(other) }, new[] { da.GetAllRoles()[0].ID });
            da.RightsEnabled = true;
            try
            {
                PostBack(browser, "ctl00$_Projects$dropProjects", "ctl00$_Projects$dropProjects", other);
                var ids = new System.Collections.Generic.Dictionary<string, string>();
                string network = null;
                foreach (string kind in new[] { "Bug", "Feature", "Task" })
                {
                    browser.Get("AddEdit" + kind + ".aspx");
                    // The Network category's value is read from each add page's options.
                    network = Regex.Match(browser.Html, "value=\"(\\d+)\">Network<").Groups[1].Value;
                    Form.Post(browser, "ctl00$Main$name", "Kept" + kind, Form.After(browser.Html, "Category"), network,
                        "ctl00$Main$description", "Typed text", "ctl00$Main$btnSaveClose", "Save");
                    Search(browser, "Kept" + kind);
                    ids[kind] = Ids(browser, kind).Single();
                }
                // The pane returns to the first project, so the records are then edited from
                // outside their own project.
                PostBack(browser, "ctl00$_Projects$dropProjects", "ctl00$_Projects$dropProjects", projects.First(o => o.EndsWith("*")).TrimEnd('*'));
                // Carol resolves the bug Admin reported; then each is saved unchanged twice.
                browser.Get("AddEditBug.aspx?id=" + ids["Bug"]);
                string resolver = Form.After(browser.Html, "Resolved By");
                string carol = Regex.Match(browser.Html, "value=\"(\\d+)\">Carol<").Groups[1].Value;
                Form.Post(browser, resolver, carol, "ctl00$Main$btnSaveClose", "Save");
                // Bug comes last, so its page is still loaded when the resolver is checked after
                // the loop.
                foreach (string kind in new[] { "Feature", "Task", "Bug" })
                {
                    // Each record is opened three times and saved unchanged on the first two, so
                    // the checks read the page after two round trips.
                    for (int save = 0; save < 3; save++)
                    {
                        browser.Get("AddEdit" + kind + ".aspx?id=" + ids[kind]);
                        if (save < 2)
                            Form.Post(browser, "ctl00$Main$btnSaveClose", "Save");
                    }
                    // Category, description and the offered assignee must all survive the
                    // unchanged saves.
                    Assert.Contains(network + "*", Form.Options(browser.Html, Form.After(browser.Html, "Category")));
                    Assert.Equal("Typed text", Form.Values(browser.Html).Single(f => f.Key == "ctl00$Main$description").Value);
                    Assert.Contains(erin.ID.ToString(), Form.Options(browser.Html, Form.After(browser.Html, "Assigned To")));
                }
                Assert.Contains(carol + "*", Form.Options(browser.Html, resolver));
            }
            finally
            {
                da.RightsEnabled = false;
                da.DeleteUser(erin.ID);
                da.Disconnect();
            }
        }

        [Fact]
        public void SaveAndCloseNeedsTheRightOfItsSave()
        {
            // With rights on: Alice (QA role) adds and edits records, Bob (Developer role) only
            // edits them. Save and Close adds on a new record's page and saves an edit on an
            // existing one's.
            IDataAccess da = AccessDb.Open(_site.Database);
            da.RightsEnabled = true;
            try
            {
                WebSession alice = _site.LogIn("Alice", ""), bob = _site.LogIn("Bob", "");
                foreach (string kind in new[] { "Bug", "Feature", "Task" })
                {
                    alice.Get(kind + "s.aspx");
                    string id = Ids(alice, kind).First();
                    alice.Get("AddEdit" + kind + ".aspx");
                    Assert.Equal(new[] { true, true }, SaveAndCloseEnabled(alice));
                    bob.Get("AddEdit" + kind + ".aspx");
                    // The Developer role cannot add, so both Save and Close buttons on a new
                    // record's page are disabled.
                    Assert.Equal(new[] { false, false }, SaveAndCloseEnabled(bob));
                    bob.Get("AddEdit" + kind + ".aspx?id=" + id);
                    Assert.Equal(new[] { true, true }, SaveAndCloseEnabled(bob));
                }
            }
            finally
            {
                da.RightsEnabled = false;
                da.Disconnect();
            }
        }

        static bool[] SaveAndCloseEnabled(WebSession browser)
        {
            // One entry per btnSaveClose or btnSaveClose1 input in page order; any occurrence of
            // disabled in the tag counts as disabled.
            return Regex.Matches(browser.Html, "<input[^>]*name=\"ctl00\\$Main\\$btnSaveClose1?\"[^>]*>").Cast<Match>()
                .Select(m => !m.Value.Contains("disabled")).ToArray();
        }

        [Fact]
        public void BugMovedToAProjectTheUserIsNotMemberOfIsNotSavedBack()
        {
            // Dave, manager in the first project only, has a bug of his open when it is moved to
            // the other project.
            IDataAccess da = AccessDb.Open(_site.Database);
            Projects projects = da.GetAllProjets();
            var dave = new User { LoginName = "Dave", UserName = "Dave" };
            da.InsertUser(dave);
            // The new user is a manager in the first project only, so the other project lies
            // outside its membership.
            da.AssignUserToProjects(dave.ID, new[] { projects[0].ID },
                new[] { da.GetAllRoles().Single(r => r.Name == "Manager Role").ID });
            da.RightsEnabled = true;
            // Stays 0 until the bug is created, so finally only deletes a bug that exists.
            long id = 0;
            try
            {
                WebSession browser = _site.LogIn("Dave", "");
                browser.Get("AddEditBug.aspx");
                Form.Post(browser, "ctl00$Main$name", "Relocated", "ctl00$Main$btnSaveClose", "Save");
                Search(browser, "Relocated");
                id = long.Parse(Ids(browser, "Bug").Single());
                browser.Get("AddEditBug.aspx?id=" + id);
                // The metadata calls come before GetBugDetail, in the same order as in the
                // trial-cap test.
                da.GetSystemBugMetaDatas();
                da.GetMetaDataGroups(EnumListType.Bug);
                Bug bug = da.GetBugDetail(id);
                bug.ReportedInPrj.ID = projects[1].ID;
                // The bug is moved to the other project behind the open edit page.
                da.UpdateBug(bug);

                // Saving the stale page must leave the bug in the other project rather than write
                // the first one back.
                Form.Post(browser, "ctl00$Main$btnSaveClose", "Save");
                Assert.Equal(projects[1].ID, da.GetBugDetail(id).ReportedInPrj.ID);
            }
            finally
            {
                da.RightsEnabled = false;
                if (id > 0)
                    da.DeleteBug(id);
                da.DeleteUser(dave.ID);
                da.Disconnect();
            }
        }

        [Fact]
        public void BugEditPageTakesSignedNumbersAndRefusesTooLargeOnes()
        {
            WebSession browser = _site.LogIn("Admin", SiteFixture.AdminPassword);
            browser.Get("AddEditBug.aspx");
            // Units is the whole-number bug field SiteFixture adds before the site starts.
            string units = Form.After(browser.Html, "Units");
            // A number too large for the field: nothing is saved.
            Form.Post(browser, "ctl00$Main$name", "Counted", units, "99999999999", "ctl00$Main$btnSaveClose", "Save");
            // 99999999999 exceeds the int range, which ends at 2147483647, so the page stays open
            // and nothing is saved.
            Assert.EndsWith("/AddEditBug.aspx", browser.Url.AbsolutePath);
            // Only the units change; the name typed before is still on the redisplayed page and is
            // posted again.
            Form.Post(browser, units, "-5", "ctl00$Main$btnSaveClose", "Save");
            Search(browser, "Counted");
            browser.Get("AddEditBug.aspx?id=" + Ids(browser, "Bug").Single());
            Assert.Equal("-5", Form.Values(browser.Html).Single(f => f.Key == units).Value);
        }

        [Fact]
        public void TrialCapRefusesInsertsAboveThirtyBugs()
        {
            IDataAccess da = AccessDb.Open(_site.Database);
            var db = new OleDatabase();
            db.AccessConnect(_site.Database);
            Func<string, int> count = table => (int)db.CreateTxtCommand("select count(ID) from " + table).ExecuteScalar();
            da.GetSystemBugMetaDatas();
            da.GetMetaDataGroups(EnumListType.Bug);
            // The lowest-id bug serves as the template inserted again and again.
            Bug bug = da.GetBugDetail((int)db.CreateTxtCommand("select min(ID) from bug").ExecuteScalar());
            var added = new System.Collections.Generic.List<long>();
            try
            {
                // Copies are added until more than 30 bugs exist, none if there already are; each
                // inserted id is kept for cleanup.
                while (count("bug") <= 30)
                {
                    da.InsertBug(bug);
                    added.Add(bug.ID);
                }
                WebSession browser = _site.LogIn("Admin", SiteFixture.AdminPassword);
                foreach (string kind in new[] { "Bug", "Feature", "Task" })
                {
                    int before = count(kind);
                    browser.Get("AddEdit" + kind + ".aspx");
                    Form.Post(browser, "ctl00$Main$name", "Over the cap", "ctl00$Main$btnSaveClose", "Save");
                    // Each kind's save is sent to the license page instead, and its table keeps
                    // the same row count.
                    Assert.EndsWith("/License.aspx", browser.Url.AbsolutePath);
                    Assert.Equal(before, count(kind));
                }
            }
            finally
            {
                foreach (long id in added)
                    da.DeleteBug(id);
                da.Disconnect();
                db.Disconnect();
            }
        }

        [Fact]
        public void BugPagesNeedTheBugReadRight()
        {
            IDataAccess da = AccessDb.Open(_site.Database);
            var dave = new User { LoginName = "Dave", UserName = "Dave" };
            var role = new Role { Name = "No rights" };
            da.InsertUser(dave);
            da.InsertRole(role);
            // The role has no rights, so with rights on, the bug pages must refuse this user.
            da.AssignUserToProjects(dave.ID, new[] { da.GetAllProjets()[0].ID }, new[] { role.ID });
            da.RightsEnabled = true;
            try
            {
                WebSession browser = _site.LogIn("Dave", "");
                browser.Get("Bugs.aspx");
                Assert.Equal("Request of this page is forbidden", browser.Html);
                browser.Get("AddEditBug.aspx");
                Assert.Equal("Request of this page is forbidden", browser.Html);
                // Alice's QA role reads bugs.
                browser = _site.LogIn("Alice", "");
                browser.Get("Bugs.aspx");
                Assert.NotEmpty(Ids(browser, "Bug"));
            }
            finally
            {
                da.RightsEnabled = false;
                da.DeleteUser(dave.ID);
                da.DeleteRole(role.ID);
                da.Disconnect();
            }
        }
    }
}
