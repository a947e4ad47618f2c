/*
 * Drives the ASP.NET admin pages through a WebSession logged in as Admin. It posts fields by their
 * generated names under the Main content (prefix M) and checks the outcome directly in the
 * database through _da. Command finds a grid row by its text and posts that grid's postback event,
 * and Name finds a field's full generated name. Tests that change site-wide state, such as the
 * rights switch, the workflow or inserted rows, restore it in finally. The "Site" collection
 * shares one SiteFixture, and xUnit runs the tests of one collection one after another.
 */
using System.Linq;
using System.Text.RegularExpressions;
using BugTracker.Tests.Access;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.UI;
using MiveRa.Utils;
using Xunit;
using Version = MiveRa.BLL.Version;

namespace BugTracker.Tests.Web
{
    /// <summary>The admin pages, used as the Admin user would (Admin/*.aspx).</summary>
    [Collection("Site")]
    public class AdminPagesTest
    {
        /// <summary>
        /// ASP.NET gives the controls inside the master page's Main placeholder unique names
        /// starting with this prefix.
        /// </summary>
        const string M = "ctl00$Main$";
        readonly SiteFixture _site;
        readonly IDataAccess _da;

        public AdminPagesTest(SiteFixture site)
        {
            _site = site;
            // The fixture's database is opened directly, so the assertions see what the pages
            // wrote.
            _da = AccessDb.Open(site.Database);
        }

        /// <summary>Clicks a grid's command link (Edit, Delete, Config) in the row showing text.</summary>
        static void Command(WebSession b, string grid, string command, string text, params string[] fields)
        {
            // The match stays inside one row because the tempered dot stops at </tr>. It needs a
            // tag that closes just before text and a "<" just after it, so a cell holding exactly
            // that text. (?s) lets the row span lines.
            string row = Regex.Match(b.Html, "(?s)<tr[^>]*>(?:(?!</tr>).)*>" + Regex.Escape(text) + "<.*?</tr>").Value;
            // The row's postback links carry the argument as, for example, Edit$3 followed by an
            // encoded apostrophe (&#39;), so the digits give row index 3.
            string index = Regex.Match(row, "\\$(\\d+)&#39;").Groups[1].Value;
            // This posts __EVENTTARGET as the grid and __EVENTARGUMENT as, for example,
            // "Delete$3", plus any extra name and value pairs such as a field typed just before
            // the click.
            b.Submit(new[] { "__EVENTTARGET", M + grid, "__EVENTARGUMENT", command + "$" + index }.Concat(fields).ToArray());
        }

        static string Name(WebSession b, string part)
        {
            // Returns the first field name starting with the prefix, such as a control inside a
            // grid row with its generated suffix, or "" when there is none.
            return Regex.Match(b.Html, "name=\"(" + Regex.Escape(M + part) + "[^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void ProjectWithVersionsAndCategory()
        {
            WebSession b = _site.LogIn("Admin", SiteFixture.AdminPassword);
            b.Submit(M + "_btnAdd", "Add New Project");
            b.Submit(M + "_txtPrjName", "Apollo", M + "_btnAddVersion", "Add Version");
            b.Submit(M + "_txtName", "1.0", M + "_btnSave", "OK");
            b.Submit(M + "_btnAddVersion", "Add Version");
            b.Submit(M + "_txtName", "2.0", M + "_btnSave", "OK");
            b.Submit(M + "_btnAddCat", "Add Category");
            b.Submit(M + "_txtName", "UI", M + "_btnSave", "OK");
            b.Submit(M + "_btnConfig", "Members");
            // The project's ID is read from the database to check the URL of the members page.
            long id = _da.GetAllProjets().Cast<Project>().Single(p => p.Name == "Apollo").ID;
            Assert.EndsWith("/Admin/ConfigPrj.aspx?id=" + id, b.Url.PathAndQuery);
            b.Submit(M + "_btnCancel", "Cancel");

            // The new name, typed first, outlasts the trips to the version and category editors.
            Command(b, "_gridPrjs", "Edit", "Apollo");
            // The new name is posted together with the version's Edit click, so it has to survive
            // the trips to the editors until Save and Close.
            Command(b, "_gridVersions", "Edit", "2.0", M + "_txtPrjName", "Artemis");
            b.Submit(M + "_txtName", "2.1", M + "_btnSave", "OK");
            Command(b, "_gridCategory", "Edit", "UI");
            b.Submit(M + "_txtName", "GUI", M + "_btnSave", "OK");
            Command(b, "_gridVersions", "Delete", "1.0");
            b.Submit(M + "_btnSaveClose", "Save and Close");

            Project prj = _da.GetAllProjets().Cast<Project>().Single(p => p.Name == "Artemis");
            // Deleting 1.0 and renaming 2.0 leave only 2.1.
            Assert.Equal(new[] { "2.1" }, _da.GetProjectVersions(prj.ID).Select(v => v.Name));
            Assert.Equal(new[] { "GUI" }, _da.GetProjectCategories(prj.ID).Select(c => c.Name));

            Command(b, "_gridPrjs", "Delete", "Artemis");
            // Once deleted, the project is gone from both the page and the database.
            Assert.DoesNotContain(">Artemis<", b.Html);
            Assert.DoesNotContain(_da.GetAllProjets().Cast<Project>(), p => p.Name == "Artemis");
        }

        [Fact]
        public void MembersWithRolesAndCategories()
        {
            var prj = new Project { Name = "Hermes" };
            _da.InsertProject(prj);
            _da.InsertVersion(prj.ID, new Version(0, "1.0"));
            _da.InsertCategory(prj.ID, new Category(0, "Docs"));
            var user = new User { LoginName = "mia", UserName = "Mia", Password = "pw", Active = true };
            _da.InsertUser(user);
            var role = new Role { Name = "Writer" };
            _da.InsertRole(role);
            // Rights are switched back off, and the inserted rows are deleted in finally, so other
            // tests in the collection find the database as before.
            _da.RightsEnabled = true;
            try
            {
                WebSession b = _site.LogIn("Admin", SiteFixture.AdminPassword);
                Command(b, "_gridPrjs", "Config", "Hermes");
                b.Submit(M + "_dropNotAssignedUser", user.ID.ToString(), M + "_btnAssignUser", "Add Member");
                // The new member's role dropdown and category checkbox have grid-generated names,
                // found by prefix. "on" posts the checkbox as checked.
                b.Submit(Name(b, "_gridPrjRole"), role.ID.ToString(), Name(b, "_gridCategory"), "on",
                    M + "_btnSaveClose", "Save and Close");
                Assert.EndsWith("/Admin/Projects.aspx", b.Url.AbsolutePath);
                Assert.Equal(role.ID, _da.GetUserProjectRole(user.ID, prj.ID).ID);
                Assert.Equal(new[] { "Docs" }, _da.GetUserCategories(user.ID, prj.ID).Select(c => c.Name));

                Command(b, "_gridPrjs", "Config", "Hermes");
                Command(b, "_gridPrjRole", "Delete", "Mia");
                b.Submit(M + "_btnSaveClose", "Save and Close");
                Assert.EndsWith("/Admin/Projects.aspx", b.Url.AbsolutePath);
                // After the member is deleted, the lookup returns a role with ID 0.
                Assert.Equal(0, _da.GetUserProjectRole(user.ID, prj.ID).ID);
            }
            finally
            {
                _da.RightsEnabled = false;
                _da.DeleteUser(user.ID);
                _da.DeleteRole(role.ID);
                _da.DeleteProject(prj.ID);
            }
        }

        [Fact]
        public void AddEditResetAndDeactivateUser()
        {
            _da.RightsEnabled = false;
            WebSession b = _site.LogIn("Admin", SiteFixture.AdminPassword);
            b.Get("Admin/Users.aspx");
            b.Submit(M + "_btnAdd", "Add New User");
            // The ampersand in the name checks the HTML encoding later, where it shows as Ulf
            // &amp; Co.
            b.Submit(M + "_txtLoginName", "ulf", M + "_txtUserName", "Ulf & Co", M + "_txtInitalPwd", "pw1",
                M + "_txtConfirmPwd", "pw1", M + "_btnSaveClose", "Save and Close");
            Assert.EndsWith("/Admin/Users.aspx", b.Url.AbsolutePath);
            b.Submit(M + "_btnAdd", "Add New User");
            b.Submit(M + "_txtLoginName", "ulf", M + "_txtUserName", "Ulf 2", M + "_txtInitalPwd", "pw2",
                M + "_txtConfirmPwd", "pw2", M + "_btnSaveClose", "Save and Close");
            // The second user with the same login is refused with a message, and only one row
            // exists.
            Assert.Contains("Duplicate Login Name", b.Html);
            Assert.Single(_da.GetAllUsers().Cast<User>(), u => u.LoginName == "ulf");

            b.Get("Admin/Users.aspx");
            Command(b, "_gridUsers", "Edit", "ulf");
            b.Submit(M + "_txtEmail", "ulf@example.org", M + "_btnSaveClose", "Save and Close");
            Assert.Contains(">ulf@example.org<", b.Html);
            // ulf logs in with the initial password and lands on Bugs.aspx.
            WebSession ulf = _site.LogIn("ulf", "pw1");
            Assert.EndsWith("/Bugs.aspx", ulf.Url.AbsolutePath);
            Assert.Contains(">Ulf &amp; Co</span>", ulf.Html);

            Command(b, "_gridUsers", "Edit", "ulf");
            b.Submit(M + "_btnResetPassword", "Reset Password");
            // The new password is read from the confirmation text, taking everything up to the
            // final ".<".
            string reset = Regex.Match(b.Html, "The password is reset to ([^<]+)\\.<").Groups[1].Value;
            // A password other than the reset one is refused.
            Assert.Contains("Login failed", _site.LogIn("ulf", "123").Html);
            // Posting the Activate box as null unchecks it, which deactivates the user.
            b.Submit(M + "_chkActivate", null, M + "_btnSaveClose", "Save and Close");
            WebSession refused = _site.LogIn("ulf", reset);
            Assert.EndsWith("/Login.aspx", refused.Url.AbsolutePath);
            Assert.Contains("Your login ID is deactivated.", refused.Html);
            // ulf's earlier session, replayed with its cookie, is sent back to the login page once
            // the user is deactivated.
            Assert.EndsWith("/Login.aspx", Returning(ulf).Url.AbsolutePath);

            Command(b, "_gridUsers", "Edit", "ulf");
            b.Submit(M + "_chkActivate", "on", M + "_btnSaveClose", "Save and Close");
            Assert.EndsWith("/Bugs.aspx", _site.LogIn("ulf", reset).Url.AbsolutePath);

            Command(b, "_gridUsers", "Delete", "ulf");
            Assert.DoesNotContain(_da.GetAllUsers().Cast<User>(), u => u.LoginName == "ulf");
            // A browser that returns with the deleted user's login cookie is logged out, as one
            // with a deactivated user's.
            Assert.EndsWith("/Login.aspx", Returning(ulf).Url.AbsolutePath);
        }

        /// <summary>A new browser with the login cookie of the given one, on the site's root.</summary>
        WebSession Returning(WebSession browser)
        {
            var back = new WebSession(_site.BaseUri);
            // Only the login cookie is copied, under its name, and nothing else from the given
            // browser.
            back.Cookies.Add(_site.BaseUri, browser.Cookies.GetCookies(_site.BaseUri)[".IXRELORWEBBASEBUGTRACKER"]);
            back.Get("");
            return back;
        }

        [Fact]
        public void RoleFromTemplateAndRightsSwitch()
        {
            WebSession b = _site.LogIn("Admin", SiteFixture.AdminPassword);
            b.Get("Admin/Roles.aspx");
            b.Submit(M + "_btnAdd", "Add New Role");
            // Posting the dropdown as the event target makes the page apply the template before
            // the role is named.
            b.Submit("__EVENTTARGET", M + "_dropRightTemplate", M + "_dropRightTemplate", "3"); // QA
            b.Submit(M + "_txtName", "Reviewer", M + "_btnSaveClose", "Save and Close");
            Role role = _da.GetAllRoles().Cast<Role>().Single(r => r.Name == "Reviewer");
            Right right = _da.GetRoleRight(role.ID);
            // The template grants bug read, bug delete and category editing.
            Assert.True(right.BugRead && right.BugDelete && right.EditCategory);

            Command(b, "_gridRoles", "Edit", "Reviewer");
            // The two boxes posted unchecked clear BugDelete and EditCategory, while BugRead stays
            // set.
            b.Submit(M + "_chkBug$2", null, M + "_chkManagement$0", null, M + "_btnSaveClose", "Save and Close");
            right = _da.GetRoleRight(role.ID);
            Assert.True(right.BugRead);
            Assert.False(right.BugDelete || right.EditCategory);

            // Each press of the switch flips RightsEnabled, so two presses restore the value the
            // test found.
            bool enabled = _da.RightsEnabled;
            b.Submit(M + "_btnEnable", "switch");
            Assert.Equal(!enabled, _da.RightsEnabled);
            b.Submit(M + "_btnEnable", "switch");
            Assert.Equal(enabled, _da.RightsEnabled);

            Command(b, "_gridRoles", "Delete", "Reviewer");
            Assert.DoesNotContain(_da.GetAllRoles().Cast<Role>(), r => r.Name == "Reviewer");
        }

        [Fact]
        public void WorkflowTransitionAndFirstStatus()
        {
            IDNames status = _da.GetBugStatus();
            long newId = status.Single(s => s.Name == "New").ID, open = status.Single(s => s.Name == "Open").ID;
            WebSession b = _site.LogIn("Admin", SiteFixture.AdminPassword);
            b.Get("Admin/Workflow.aspx");
            // The box in the row of New and the column of Resolved.
            var heads = Regex.Matches(b.Html, "<th[^>]*>([^<]*)</th>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            string row = Regex.Match(b.Html, "(?s)<tr[^>]*>\\s*<td[^>]*>New</td>.*?</tr>").Value;
            // Splitting on <td leaves the text before the first cell at index 0. Cell k is
            // therefore element k+1, which matches the k-th header; the name attribute of that
            // cell's box is taken.
            string box = Regex.Match(Regex.Split(row, "<td")[heads.IndexOf("Resolved") + 1], "name=\"([^\"]*)\"").Groups[1].Value;
            // The New to Resolved transition starts out allowed.
            Assert.Contains(box + "\" checked=", b.Html);
            try
            {
                // This unchecks the transition and makes Open the first status, in one save.
                b.Submit(box, null, M + "_dropFirstStatus", open.ToString(), M + "_btnSave", "Save");
                Assert.DoesNotContain(_da.GetWorkflow(EnumListType.Bug, newId), s => s.Name == "Resolved");
                b.Get("AddEditBug.aspx");
                string list = Regex.Match(b.Html, "(?s)<select[^>]*>\\s*<option[^>]*>Open</option>.*?</select>").Value;
                // The new bug form offers only the first status, Open.
                Assert.Equal(new[] { "Open" }, Regex.Matches(list, ">([^<]+)</option>").Cast<Match>().Select(m => m.Groups[1].Value));
            }
            finally
            {
                b.Get("Admin/Workflow.aspx");
                // The box is checked again and New restored as the first status, and the assertion
                // after finally confirms it.
                b.Submit(box, "on", M + "_dropFirstStatus", newId.ToString(), M + "_btnSave", "Save");
            }
            Assert.Contains(_da.GetWorkflow(EnumListType.Bug, newId), s => s.Name == "Resolved");
        }
    }
}
