/*
 * Checks logging in and out against the shared site: the landing page after a good and a bad
 * password, a remembered login restoring a session for a new browser, the about and license pages,
 * the header banner and the error page.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace BugTracker.Tests.Web
{
    /// <summary>
    /// Joins the xUnit collection whose single SiteFixture starts the site once for all its
    /// classes, which then do not run in parallel.
    /// </summary>
    [Collection("Site")]
    public class LoginTest
    {
        readonly SiteFixture _site;

        public LoginTest(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Opening the site root must first redirect to the login page; a null remember value makes
        /// Submit leave the check box out, so it posts unticked.
        /// </summary>
        WebSession LogIn(string password, bool remember = false)
        {
            var browser = new WebSession(_site.BaseUri);
            browser.Get("");
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
            browser.Submit("txtUserName", "Admin", "txtPassword", password, "btnLogin", "Login",
                "checkCookie", remember ? "on" : null);
            return browser;
        }

        [Fact]
        public void AdminLandsOnProjectList()
        {
            WebSession browser = LogIn(SiteFixture.AdminPassword);
            Assert.EndsWith("/Admin/Projects.aspx", browser.Url.AbsolutePath);
            Assert.Contains("Manage All Projects", browser.Html);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            WebSession browser = LogIn("wrong");
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
            Assert.Contains("Login failed", browser.Html);
            // A refused login must not leave a session that opens admin pages.
            browser.Get("Admin/Projects.aspx");
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
        }

        [Fact]
        public void ReturningBrowserGetsSessionFromLoginCookie()
        {
            WebSession before = LogIn(SiteFixture.AdminPassword, true);
            // A browser that was closed keeps only its persistent cookies: the login cookie, not
            // the session's.
            var browser = new WebSession(_site.BaseUri);
            // Session cookies keep the default Expires, DateTime.MinValue in year 1, so only
            // cookies with a real expiry are copied across.
            foreach (Cookie c in before.Cookies.GetCookies(_site.BaseUri).Cast<Cookie>().Where(c => c.Expires.Year > 1))
                browser.Cookies.Add(_site.BaseUri, c);
            Assert.Equal(HttpStatusCode.OK, browser.Get(""));
            Assert.EndsWith("/Admin/Projects.aspx", browser.Url.AbsolutePath);
            Assert.Contains("Admin", browser.Html);

            // A damaged login cookie leaves the returning browser logged out, free to log in.
            Cookie login = before.Cookies.GetCookies(_site.BaseUri)[".IXRELORWEBBASEBUGTRACKER"];
            browser = new WebSession(_site.BaseUri);
            // The first eight characters of the value are overwritten and the rest kept; the new
            // cookie has no expiry, and a value shorter than eight characters would make Substring
            // throw.
            browser.Cookies.Add(_site.BaseUri, new Cookie(login.Name, "AAAAAAAA" + login.Value.Substring(8)));
            Assert.Equal(HttpStatusCode.OK, browser.Get(""));
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
            // The damaged cookie must not stop a fresh login from working.
            browser.Submit("txtUserName", "Admin", "txtPassword", SiteFixture.AdminPassword, "btnLogin", "Login");
            Assert.EndsWith("/Admin/Projects.aspx", browser.Url.AbsolutePath);
        }

        [Fact]
        public void LogoutReturnsToLogin()
        {
            WebSession browser = LogIn(SiteFixture.AdminPassword);
            // Only __EVENTTARGET changes, taken from the Logout link's __doPostBack call, which is
            // how the link button gets clicked.
            browser.Submit("__EVENTTARGET", browser.PostBackTarget("Logout"));
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
            browser.Get("Admin/Projects.aspx");
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
        }

        [Fact]
        public void AboutAndLicenseOpen()
        {
            WebSession browser = LogIn(SiteFixture.AdminPassword);
            Assert.Equal(HttpStatusCode.OK, browser.Get("About.aspx"));
            Assert.Contains("This copy of Web Bug Tracker is", browser.Html);
            Assert.Equal(HttpStatusCode.OK, browser.Get("License.aspx"));
            Assert.Contains("runs as a trial", browser.Html);
        }

        [Fact]
        public void TrialBannerShowsOnMasterPages()
        {
            WebSession browser = LogIn(SiteFixture.AdminPassword);
            // Any id ending in HeaderInfo passes, whatever prefix it carries.
            Assert.Matches("<span id=\"[^\"]*HeaderInfo\"", browser.Html);
        }

        [Fact]
        public void ErrorPageShowsTheError()
        {
            WebSession browser = LogIn(SiteFixture.AdminPassword);
            // Posting the page back with an unreadable __VIEWSTATE makes the server throw, and the
            // site must redirect to its error page.
            browser.Submit("__VIEWSTATE", "damaged");
            Assert.EndsWith("/error.aspx", browser.Url.AbsolutePath);
            Assert.Contains("HttpUnhandledException", browser.Html);
        }
    }
}
