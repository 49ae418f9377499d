/*
 * Drives a site over HTTP for the tests. A Browser keeps a cookie jar and sends every request with
 * the site root as Referer. Each response becomes a Page holding the status, the final URL, the
 * raw bytes and the bytes decoded as UTF-8. Regex properties on Page pull the message title and
 * the post titles out of the HTML. Form posts that check a code need Captcha first, and LogIn
 * calls it itself. Requests block on Result, so each call is synchronous.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using BeldeRia.Core.Utils;

namespace BeldeRia.Tests.Http
{
    public class Page
    {
        public int Status;
        public string Url;
        public string ContentType;
        public byte[] Bytes;
        public string Text;

        /// <summary>The title of the site's message page, or null.</summary>
        public string Message
        {
            // Takes the first message div whose icon class ends in a digit. The h2 contents come
            // back as raw HTML, not decoded.
            get { Match m = Regex.Match(Text, "<div class=\"message icon\\d\">\\s*<h2>(.*?)</h2>"); return m.Success ? m.Groups[1].Value : null; }
        }

        public List<string> Titles
        {
            // Takes each h2 that wraps exactly one link, in page order, and drops a leading [置顶]
            // marker. The titles stay HTML-encoded.
            get { return Regex.Matches(Text, "<h2>(?:\\[置顶\\] )?<a href=\"[^\"]*\">(.*?)</a></h2>").Cast<Match>().Select(m => m.Groups[1].Value).ToList(); }
        }
    }

    /// <summary>A browser session: cookies, a same-site Referer, forms and the captcha of blog/code.</summary>
    public class Browser
    {
        readonly CookieContainer cookies = new CookieContainer();
        readonly HttpClient client;
        public readonly string Base;

        /// <summary>The URL extension the site was installed with.</summary>
        public string Extend = string.Empty;

        public Browser(string baseUrl)
        {
            Base = baseUrl;
            // The handler follows redirects, so Page.Url is the address the response finally came
            // from.
            client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { Timeout = TimeSpan.FromMinutes(2) };
            client.DefaultRequestHeaders.Referrer = new Uri(baseUrl + "/");
        }

        public Page Get(string path)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, Base + path));
        }

        public Page Post(string path, params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // An odd number of fields makes fields[i + 1] throw an IndexOutOfRangeException.
            for (int i = 0; i < fields.Length; i += 2)
                pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return Send(new HttpRequestMessage(HttpMethod.Post, Base + path) { Content = new FormUrlEncodedContent(pairs) });
        }

        public Page PostFile(string path, string field, string fileName, byte[] data, params string[] fields)
        {
            var content = new MultipartFormDataContent();
            for (int i = 0; i < fields.Length; i += 2)
                content.Add(new StringContent(fields[i + 1]), fields[i]);
            content.Add(new ByteArrayContent(data), field, fileName);
            return Send(new HttpRequestMessage(HttpMethod.Post, Base + path) { Content = content });
        }

        public Page Send(HttpRequestMessage request)
        {
            // Blocking on Result wraps any send failure in an AggregateException.
            using (HttpResponseMessage response = client.SendAsync(request).Result)
            {
                Page page = new Page { Status = (int)response.StatusCode, Url = response.RequestMessage.RequestUri.ToString() };
                page.Bytes = response.Content.ReadAsByteArrayAsync().Result;
                page.ContentType = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.ToString();
                // The body is decoded as UTF-8 whatever its type, so for images such as the
                // captcha only Bytes is meaningful.
                page.Text = System.Text.Encoding.UTF8.GetString(page.Bytes);
                return page;
            }
        }

        public string Cookie(string name)
        {
            // Returns null when the cookie is absent for the site root.
            Cookie cookie = cookies.GetCookies(new Uri(Base))[name];
            return cookie == null ? null : cookie.Value;
        }

        public Cookie UserCookie()
        {
            return cookies.GetCookies(new Uri(Base))["belderiaBeldeRiaUserCookie"];
        }

        /// <summary>
        /// Loads the captcha of blog/code, then answers it. A test cannot read the image, so it puts the
        /// hash of its own answer, keyed with the site's user key, in the captcha cookie, as the browser
        /// would hold the one the image shows.
        /// </summary>
        public string Captcha(string answer = "abc12", string key = Site.PasswordKey)
        {
            Page image = Get("/blog/code" + Extend);
            if (image.Status != 200 || Cookie("belderiaCheckCode") == null)
                throw new InvalidOperationException("blog/code gave no captcha");
            cookies.Add(new Uri(Base), new Cookie("belderiaCheckCode", Text.ToMD5(answer + key)));
            return answer;
        }

        /// <summary>Posts a WebForms page back with its hidden state fields.</summary>
        public Page PostBack(Page page, params string[] fields)
        {
            var all = new List<string>();
            // Only picks up hidden fields whose names start with __ and whose attributes appear in
            // the order type, name, id, value. The values are HTML-decoded.
            foreach (Match m in Regex.Matches(page.Text, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
            {
                all.Add(m.Groups[1].Value);
                all.Add(WebUtility.HtmlDecode(m.Groups[2].Value));
            }
            all.AddRange(fields);
            // The post goes back to the page's final path and query. The caller's fields follow
            // the hidden ones.
            return Post(new Uri(page.Url).PathAndQuery, all.ToArray());
        }

        public Page LogIn(string name, string password)
        {
            string code = Captcha();
            // The response is returned unchecked, so callers must test the page themselves.
            return Post("/user/checklogin" + Extend, "username", name, "password", password, "code", code, "savetime", "0");
        }
    }
}
