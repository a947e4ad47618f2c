using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using BugTracker.Tests.Access;
using MiveRa;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.UI;
using Xunit;

namespace BugTracker.Tests.Web
{
    /// <summary>
    /// The site started the README way (NorroVik/start-site) on a new database made the
    /// wizard's way, with sample data, at the place web.config names (Database), with the Admin
    /// password AdminPassword; shared by the web test classes of the collection "Site".
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public const string AdminPassword = "admin-pw";
        public readonly Uri BaseUri;
        public readonly string Database;
        readonly Process _site;

        public SiteFixture()
        {
            string site = Path.Combine(AccessDb.RepoDir, "NorroVik");
            string cnn = Regex.Match(File.ReadAllText(Path.Combine(site, "web.config")),
                "key=\"database_cnn_string\" value=\"([^\"]*)\"").Groups[1].Value;
            Database = Path.Combine(site, Regex.Match(cnn, "Data Source=([^;]*)").Groups[1].Value);
            File.Delete(Database);
            AccessDb.Create(Database, AdminPassword, true);
            // A whole number field of bugs, added the Admin tool's way before the site reads the fields.
            IDataAccess da = AccessDb.Open(Database);
            var units = new MetaData(EnumListType.Bug) { FieldName = "Units", DisplayName = "Units", DataType = EnumDataType.Int, Customizable = true, Width = 100 };
            da.InsertMetaData(units, da.GetMetaDatasFromDB(EnumListType.Bug).Second[0].GroupId);
            da.Disconnect();

            var start = new ProcessStartInfo(Path.Combine(site, "start-site"))
            { UseShellExecute = false, RedirectStandardOutput = true };
            // A free port, so that other runs on this machine do not answer.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            start.EnvironmentVariables["PORT"] = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            _site = Process.Start(start);
            try
            {
                string line;
                while ((line = _site.StandardOutput.ReadLine()) != null && !line.StartsWith("Serving "))
                { }
                BaseUri = new Uri(line.Split(' ')[1]);
                // The first request compiles App_Code and the page.
                for (DateTime end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(500))
                {
                    try { if (new WebSession(BaseUri).Get("Login.aspx") == HttpStatusCode.OK) break; }
                    catch (AggregateException) { }
                    if (DateTime.Now > end)
                        throw new TimeoutException("The site does not answer.");
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>A new browser, logged in through the login page.</summary>
        public WebSession LogIn(string login, string password = "")
        {
            var browser = new WebSession(BaseUri);
            browser.Get("Login.aspx");
            browser.Submit("txtUserName", login, "txtPassword", password, "btnLogin", "Login");
            return browser;
        }

        public void Dispose()
        {
            // SIGTERM lets start-site stop nginx and the FastCGI server it started.
            Process.Start("kill", "-TERM " + _site.Id).WaitForExit();
            _site.WaitForExit(30000);
        }
    }

    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>
    /// One browser: keeps its cookies, follows redirects, names the page it comes from (Referer),
    /// and posts back the form of the page it shows with the values its fields hold (hidden
    /// fields such as __VIEWSTATE, text boxes, ticked boxes, selected options), changed by the
    /// given fields; a given null leaves a field out (unticks a box).
    /// </summary>
    public class WebSession
    {
        public readonly CookieContainer Cookies = new CookieContainer();
        public Uri Url;
        public string Html;
        readonly HttpClient _http;

        public WebSession(Uri baseUri)
        {
            Url = baseUri;
            _http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies });
        }

        /// <summary>Opens a page, given relative to the site root.</summary>
        public HttpStatusCode Get(string path)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(Url, "/"), path)));
        }

        /// <summary>
        /// Posts the page's form. A button is clicked by giving its name and value; a link button
        /// by giving __EVENTTARGET (see PostBackTarget).
        /// </summary>
        public HttpStatusCode Submit(params string[] namesAndValues)
        {
            var fields = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> field in Form.Values(Html))
                fields[field.Key] = field.Value;
            for (int i = 0; i < namesAndValues.Length; i += 2)
                if (namesAndValues[i + 1] != null)
                    fields[namesAndValues[i]] = namesAndValues[i + 1];
                else
                    fields.Remove(namesAndValues[i]);
            string action = Attr(Regex.Match(Html, "<form[^>]*>").Value, "action");
            return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(Url, action))
            { Content = new FormUrlEncodedContent(fields) });
        }

        /// <summary>The postback target of the link whose text is given.</summary>
        public string PostBackTarget(string linkText)
        {
            return Regex.Match(Html, "__doPostBack\\((?:'|&#39;)([^'&]*)(?:'|&#39;)[^>]*>"
                + Regex.Escape(linkText) + "<").Groups[1].Value;
        }

        HttpStatusCode Send(HttpRequestMessage request)
        {
            request.Headers.Referrer = Url;
            using (HttpResponseMessage response = _http.SendAsync(request).Result)
            {
                Url = response.RequestMessage.RequestUri;
                Html = response.Content.ReadAsStringAsync().Result;
                return response.StatusCode;
            }
        }

        static string Attr(string tag, string name)
        {
            string value = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"").Groups[1].Value;
            return WebUtility.HtmlDecode(value);
        }
    }
}
