using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace BugTracker.Tests.Web
{
    /// <summary>
    /// Posts the page a WebSession shows the way a browser posts it: every field with its current
    /// value (selected options, texts, checked boxes), as multipart form data, with some fields
    /// changed and optionally a file. A name given twice sends both values (multiple selection).
    /// </summary>
    public static class Form
    {
        /// <summary>Returns the response body (a download's bytes).</summary>
        public static byte[] Post(WebSession browser, params string[] changes)
        {
            return Post(browser, null, null, changes);
        }

        public static byte[] Post(WebSession browser, string fileField, byte[] file, params string[] changes)
        {
            var changed = changes.Where((c, i) => i % 2 == 0).ToList();
            var fields = Values(browser.Html).Where(f => !changed.Contains(f.Key)).ToList();
            for (int i = 0; i < changes.Length; i += 2)
                fields.Add(new KeyValuePair<string, string>(changes[i], changes[i + 1]));
            var content = new MultipartFormDataContent();
            foreach (var f in fields)
                content.Add(new StringContent(f.Value), f.Key);
            if (file != null)
                content.Add(new ByteArrayContent(file), fileField, "upload.bin");
            string action = WebUtility.HtmlDecode(Regex.Match(browser.Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            using (var http = new HttpClient(new HttpClientHandler { CookieContainer = browser.Cookies }))
            using (HttpResponseMessage response = http.PostAsync(new Uri(browser.Url, action), content).Result)
            {
                byte[] body = response.Content.ReadAsByteArrayAsync().Result;
                browser.Url = response.RequestMessage.RequestUri;
                browser.Html = System.Text.Encoding.UTF8.GetString(body);
                return body;
            }
        }

        /// <summary>The name of the first field after the label text.</summary>
        public static string After(string html, string label)
        {
            int at = html.IndexOf(">" + label + "<");
            return Decode(new Regex("<(?:input|select|textarea)[^>]*name=\"([^\"]*)\"").Match(html, at).Groups[1].Value);
        }

        /// <summary>The options of a drop list or list box: value, or value with "*" when selected.</summary>
        public static string[] Options(string html, string name)
        {
            string list = Regex.Match(html, "<select[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(list, "<option([^>]*)value=\"([^\"]*)\"").Cast<Match>()
                .Select(m => m.Groups[2].Value + (m.Groups[1].Value.Contains("selected") ? "*" : "")).ToArray();
        }

        static IEnumerable<KeyValuePair<string, string>> Values(string html)
        {
            foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
            {
                string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
                if (name != "" && !m.Value.Contains("disabled=")
                    && (type == "hidden" || type == "text" || type == "password" || m.Value.Contains("checked=")))
                    yield return Pair(name, type == "checkbox" && Attr(m.Value, "value") == "" ? "on" : Attr(m.Value, "value"));
            }
            foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>\r?\n?(.*?)</textarea>", RegexOptions.Singleline))
                yield return Pair(Decode(m.Groups[1].Value), Decode(m.Groups[2].Value));
            foreach (Match m in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                string name = Attr(m.Groups[1].Value, "name");
                string[] options = Options(m.Value, name);
                var chosen = options.Where(o => o.EndsWith("*")).Select(o => o.TrimEnd('*')).ToList();
                if (chosen.Count == 0 && options.Length > 0 && !m.Groups[1].Value.Contains("multiple"))
                    chosen.Add(options[0]);
                if (!m.Groups[1].Value.Contains("disabled="))
                    foreach (string value in chosen)
                        yield return Pair(name, Decode(value));
            }
        }

        static KeyValuePair<string, string> Pair(string name, string value)
        {
            return new KeyValuePair<string, string>(name, value);
        }

        static string Attr(string tag, string name)
        {
            return Decode(Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"").Groups[1].Value);
        }

        static string Decode(string text)
        {
            return WebUtility.HtmlDecode(text);
        }
    }
}
