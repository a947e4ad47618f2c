/*
 * Drives the site's pages over WebSession logins from the shared SiteFixture and posts forms the
 * way a browser would. Helpers find a control's full field name in the current page's HTML from
 * the ID it ends with, then pass name/value pairs to Form.Post. Each test logs in as a sample
 * user, changes saved filters, categories, profile, password, page size or list columns, and
 * checks the HTML that comes back. The last test opens every .aspx file under the site folder as
 * Admin and reports all the pages that fail together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using BugTracker.Tests.Access;
using Xunit;

namespace BugTracker.Tests.Web
{
    /// <summary>
    /// Saved filters, a project's categories and the user options as the sample users (empty
    /// password) use them, and every page of the site as Admin opens it.
    /// </summary>
    [Collection("Site")]
    public class UserPagesTest
    {
        /// <summary>
        /// The same fixture instance is given to every test class in the "Site" collection, so all
        /// of them run against one site.
        /// </summary>
        readonly SiteFixture _site;

        public UserPagesTest(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>Posts the form as a browser does, with fields changed by control ID (null: left out).</summary>
        static void Post(WebSession b, params string[] idsAndValues)
        {
            var changes = new List<string>();
            // Arguments come in ID/value pairs, so the loop steps by two. An odd count would index
            // past the end.
            for (int i = 0; i < idsAndValues.Length; i += 2)
            {
                // Matches a name attribute ending in "$" plus the ID, so only the ID needs to be
                // given. Only the first such field on the page is used.
                Match m = Regex.Match(b.Html, "name=\"([^\"]*\\$" + Regex.Escape(idsAndValues[i]) + ")\"");
                Assert.True(m.Success, idsAndValues[i] + " is not on " + b.Url);
                // A null value still checks that the control is on the page but sends nothing for
                // it, the way a browser leaves out an unticked box.
                if (idsAndValues[i + 1] != null)
                    changes.AddRange(new[] { m.Groups[1].Value, idsAndValues[i + 1] });
            }
            Form.Post(b, changes.ToArray());
        }

        /// <summary>Posts back as the select with the given ID does when the option text is chosen.</summary>
        static void Choose(WebSession b, string id, string text)
        {
            string name = Regex.Match(b.Html, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
            // Mimics an auto-postback select: __EVENTTARGET names the select, and the select's own
            // field carries the chosen option's value.
            Form.Post(b, "__EVENTTARGET", name, name, Option(b, id, text));
        }

        static string Option(WebSession b, string id, string text)
        {
            // The lazy match stops at the first closing tag, so options of later selects are not
            // searched.
            string select = Regex.Match(b.Html, "<select[^>]*\\$" + id + "\"[\\s\\S]*?</select>").Value;
            // The option is found by its exact displayed text, and its value attribute is
            // returned.
            Match m = Regex.Match(select, "value=\"([^\"]*)\">" + Regex.Escape(text) + "</option>");
            Assert.True(m.Success, text + " is not in " + id);
            return m.Groups[1].Value;
        }

        /// <summary>
        /// Clicks the link (grid command) with the given text, the last one if several, with fields
        /// changed by name.
        /// </summary>
        static void ClickLink(WebSession b, string text, params string[] changes)
        {
            // Links are rendered as __doPostBack('target','argument') with the apostrophes
            // HTML-encoded. The groups capture the target and the argument. Last() throws if no
            // link has this text.
            Match m = Regex.Matches(b.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;\\)\"[^>]*>" + text + "<")
                .Cast<Match>().Last();
            // The event fields come first, followed by any extra name/value pairs typed on the
            // page.
            Form.Post(b, new[] { "__EVENTTARGET", m.Groups[1].Value, "__EVENTARGUMENT", m.Groups[2].Value }.Concat(changes).ToArray());
        }

        /// <summary>The name of the field with the given ID.</summary>
        static string Name(WebSession b, string id)
        {
            // A failed match yields an empty string, not null.
            return Regex.Match(b.Html, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
        }

        /// <summary>On AddEditFilter: adds "Name includes text", joined to the others by logic.</summary>
        static void AddNameCondition(WebSession b, string logic, string text)
        {
            // The field is chosen by its own postback before the value is filled in, because the
            // page redraws after that choice.
            Choose(b, "_dropFldName", "Name");
            // The first condition has no logic to join it to others, so no logic select is sent
            // for it.
            string[] join = logic == null ? new string[0] : new[] { "_dropLogic", Option(b, "_dropLogic", logic) };
            Post(b, new[] { "_btnAdd", "Add", "_ValueTxt", text, "_dropOperator", Option(b, "_dropOperator", "Include") }
                .Concat(join).ToArray());
        }

        static void NewFilter(WebSession b, string name, bool isDefault, string logic, string text1, string text2)
        {
            b.Get("Filters.aspx?lt=1");
            Post(b, "btnAdd", "Add New Filter");
            AddNameCondition(b, null, text1);
            AddNameCondition(b, logic, text2);
            // A default filter posts "on" for the box. A non-default one omits it.
            Post(b, "_btnSave", "Save", "txtName", name, "_chkDefault", isDefault ? "on" : null);
            Assert.EndsWith("/Filters.aspx", b.Url.AbsolutePath);
        }

        [Fact]
        public void FilterOfTwoConditionsNarrowsTheBugList()
        {
            WebSession alice = _site.LogIn("Alice");
            // With "Or", a bug shows when its name includes either word. "duration control"
            // contains neither, so it is dropped.
            NewFilter(alice, "Cannot or exception", false, "Or", "cannot", "exception");

            alice.Get("Bugs.aspx");
            Post(alice, "BtnFilter", "Apply", "droplistFilter", Option(alice, "droplistFilter", "Cannot or exception"));
            Assert.Contains("cannot add project", alice.Html);
            Assert.Contains("an exception is thrown", alice.Html);
            Assert.DoesNotContain("duration control", alice.Html);

            // A date and time field gets its date and time boxes.
            alice.Get("Filters.aspx?lt=1");
            Post(alice, "btnAdd", "Add New Filter");
            Choose(alice, "_dropFldName", "Reported Date");
            Assert.Matches("name=\"[^\"]*\\$_DateTime\\$[^\"]*\\$TimeTxt\"", alice.Html);
        }

        [Fact]
        public void DefaultFilterNarrowsTheListAtLoginAndIsEditedAndDeleted()
        {
            WebSession bob = _site.LogIn("Bob");
            NewFilter(bob, "Cannot and project", true, "And", "cannot", "project");

            // Logging in again loads the default filter. "And" keeps "cannot add project", which
            // has both words, and drops "cannot connect database", which lacks "project".
            bob = _site.LogIn("Bob");
            Assert.Contains("cannot add project", bob.Html);
            Assert.DoesNotContain("cannot connect database", bob.Html);

            bob.Get("Filters.aspx?lt=1");
            // Opens the last Edit link on the filter list.
            ClickLink(bob, "Edit");
            Assert.Contains("value=\"Cannot and project\"", bob.Html);
            // The name is typed before a condition is deleted.
            ClickLink(bob, "Delete", Name(bob, "txtName"), "Renamed filter");
            // Posting "on" again keeps the renamed filter as the default.
            Post(bob, "_btnSave", "Save", "_chkDefault", "on");
            Assert.Contains("Renamed filter", bob.Html);
            Assert.DoesNotContain("Cannot and project", bob.Html);

            // Deletes the last filter on the list, which the next assertion expects to be the
            // renamed one.
            ClickLink(bob, "Delete");
            Assert.DoesNotContain("Renamed filter", bob.Html);
        }

        [Fact]
        public void CategoryIsAddedAndRenamedFromTheProjectPane()
        {
            WebSession alice = _site.LogIn("Alice");
            Choose(alice, "dropProjects", "Project Two");
            // Follows the project pane's [Edit] link without its leading slash, the same form as
            // the other relative Get paths.
            alice.Get(Regex.Match(alice.Html, "href=\"/([^\"]*)\">\\[Edit\\]").Groups[1].Value);
            Assert.EndsWith("/Categories.aspx", alice.Url.AbsolutePath);
            Assert.Contains("Network", alice.Html);

            // Adding opens an empty row, and the name is typed and saved in the next post.
            Post(alice, "_btnAdd", "Add New Category");
            Post(alice, "_btnSave", "Save", "_txtName", "Reports");
            Assert.Contains(">Reports<", alice.Html);
            // Edits the last row, which the assertions expect to be the newly added "Reports".
            ClickLink(alice, "Edit");
            Post(alice, "_btnSave", "Save", "_txtName", "Printing");
            Assert.Contains(">Printing<", alice.Html);
            Assert.DoesNotContain(">Reports<", alice.Html);
        }

        [Fact]
        public void ProfileAndPasswordAreChanged()
        {
            WebSession carol = _site.LogIn("Carol");
            carol.Get("UpdateProfile.aspx");
            Post(carol, "_btnSave", "Save", "_txtUserName", "Carol C.", "_txtEmail", "carol@example.org");
            Assert.EndsWith("/UserOption.aspx", carol.Url.AbsolutePath);

            carol.Get("ChangePwd.aspx");
            // Any button value presses the button. A wrong current password leaves Carol on the
            // page with the failure text.
            Post(carol, "ChangePasswordPushButton", "x", "CurrentPassword", "wrong",
                "NewPassword", "new-pw", "ConfirmNewPassword", "new-pw");
            Assert.Contains("Change password failed.", carol.Html);
            // Sample users start with the empty password.
            Post(carol, "ChangePasswordPushButton", "x", "CurrentPassword", "",
                "NewPassword", "new-pw", "ConfirmNewPassword", "new-pw");
            Assert.EndsWith("/UserOption.aspx", carol.Url.AbsolutePath);

            // Once the password has changed, the empty password no longer logs in and the login
            // ends on Login.aspx.
            Assert.EndsWith("/Login.aspx", _site.LogIn("Carol").Url.AbsolutePath);
            carol = _site.LogIn("Carol", "new-pw");
            carol.Get("UpdateProfile.aspx");
            Assert.Contains("value=\"carol@example.org\"", carol.Html);
            Assert.Contains("Carol C.", carol.Html);
            // The other tests log in with the empty password.
            carol.Get("ChangePwd.aspx");
            Post(carol, "ChangePasswordPushButton", "x", "CurrentPassword", "new-pw",
                "NewPassword", "", "ConfirmNewPassword", "");
            Assert.EndsWith("/UserOption.aspx", carol.Url.AbsolutePath);
        }

        [Fact]
        public void RecordsPerPageAndColumnsShowOnTheList()
        {
            WebSession carol = _site.LogIn("Carol");
            carol.Get("PageDisp.aspx");
            // With three records per page, "cannot add project" is on the first page and "user
            // cannot save" is not.
            Post(carol, "btnSave", "Save", "dropRecordsPerPage", "3");
            carol.Get("Bugs.aspx");
            Assert.Contains("cannot add project", carol.Html);
            Assert.DoesNotContain("user cannot save", carol.Html);

            carol.Get("SelColumns.aspx");
            Post(carol, "_btnAdd", "Add", "_dropAvailableColumns", Option(carol, "_dropAvailableColumns", "Description"));
            // The added Description column is the last row, so the last Up link moves it one place
            // up.
            ClickLink(carol, "Up");
            // A width typed before another column is deleted is kept; an emptied width keeps the
            // column's width.
            Func<string, string> width = column => Regex.Match(carol.Html, ">" + column + "</td><td[^>]*><input[^>]*name=\"([^\"]*\\$TextWidth)\"").Groups[1].Value;
            // Picks the first Delete postback after the Due Date cell. Its argument has the form
            // Delete$n.
            Match delete = Regex.Match(carol.Html, ">Due Date</td>[\\s\\S]*?__doPostBack\\(&#39;([^&]*)&#39;,&#39;(Delete\\$\\d+)&#39;\\)");
            // The typed width of 240 travels with the delete postback, so it survives the redraw.
            Form.Post(carol, "__EVENTTARGET", delete.Groups[1].Value, "__EVENTARGUMENT", delete.Groups[2].Value, width("Description"), "240");
            // Save is posted with Name's width emptied, which the column's own width then
            // replaces.
            Form.Post(carol, Name(carol, "_btnSave"), "Save", width("Name"), "");
            carol.Get("Bugs.aspx");
            // After the Up move, Description sits between Estimate Time and Actual Time.
            Assert.Matches("Estimate Time[\\s\\S]*Description[\\s\\S]*Actual Time", carol.Html);
            Assert.Contains("width:240px;", carol.Html);
            Assert.Contains("this happens after user login", carol.Html);

            // Bob's task list begins with Assigned To, a column that the list rows leave empty.
            WebSession bob = _site.LogIn("Bob");
            bob.Get("SelColumns.aspx");
            Choose(bob, "_dropListType", "Task");
            Post(bob, "_btnAdd", "Add", "_dropAvailableColumns", Option(bob, "_dropAvailableColumns", "Assigned To"));
            // The grid's event target is taken from its first postback link.
            string grid = Regex.Match(bob.Html, "__doPostBack\\(&#39;([^&]*_gridVisibleColumns)&#39;").Groups[1].Value;
            // Walks from the last row to row 1. With five Up links, it posts Up$4, Up$3, Up$2 and
            // Up$1, carrying the added last row to the top.
            for (int row = Regex.Matches(bob.Html, "&#39;Up\\$").Count - 1; row > 0; row--)
                Form.Post(bob, "__EVENTTARGET", grid, "__EVENTARGUMENT", "Up$" + row);
            Post(bob, "_btnSave", "Save");
            bob.Get("Tasks.aspx");
            Assert.Matches(">Assigned To<[\\s\\S]*Finish Unit test plan", bob.Html);
        }

        [Fact]
        public void SampleUserReachesTheOptionPagesButNotTheAdminPages()
        {
            WebSession bob = _site.LogIn("Bob");
            foreach (string page in new[] { "UserOption.aspx", "UpdateProfile.aspx", "ChangePwd.aspx",
                "PageDisp.aspx", "SelColumns.aspx", "Filters.aspx", "AddEditFilter.aspx" })
            {
                bob.Get(page);
                Assert.EndsWith("/" + page, bob.Url.AbsolutePath);
                Assert.Contains("Welcome", bob.Html);
            }
            bob.Get("Admin/Projects.aspx");
            // A forbidden page answers with this exact text as its whole body.
            Assert.Equal("Request of this page is forbidden", bob.Html);
        }

        /// <summary>Query strings of the pages that need one to open (sample project 2).</summary>
        static readonly Dictionary<string, string> Queries = new Dictionary<string, string>
        {
            { "Categories.aspx", "?p=2" }, { "AddEditCat.aspx", "?p=2" }, { "Admin/ConfigPrj.aspx", "?id=2" },
            { "Admin/AddEditCategory.aspx", "?p=2" }, { "Admin/AddEditVersion.aspx", "?p=2" },
        };

        [Fact]
        public void EveryPageOpens()
        {
            WebSession admin = _site.LogIn("Admin", SiteFixture.AdminPassword);
            // The trailing separator makes Substring leave a path relative to the site folder,
            // such as "Admin/Projects.aspx".
            string site = Path.Combine(AccessDb.RepoDir, "NorroVik") + "/";
            var failed = new List<string>();
            foreach (string file in Directory.GetFiles(site, "*.aspx", SearchOption.AllDirectories))
            {
                string page = file.Substring(site.Length), query;
                // Pages with no entry leave query null, and concatenating null adds nothing.
                Queries.TryGetValue(page, out query);
                HttpStatusCode code = admin.Get(page + query);
                // Because && binds tighter than ||, a page fails on a non-OK status, or on landing
                // on error.aspx unless it is error.aspx itself. The page's _lblMsg text is
                // recorded as the reason.
                if (code != HttpStatusCode.OK || page != "error.aspx" && admin.Url.AbsolutePath == "/error.aspx")
                    failed.Add(page + ": " + code + " " + Regex.Match(admin.Html, "_lblMsg\"[^>]*>([^<]*)").Groups[1].Value);
            }
            // Collecting the failures first means one run reports every broken page, not just the
            // first.
            Assert.Empty(failed);
        }
    }
}
