/*
 * Installs a site named "activity" on port 8112 and logs the admin in. xUnit shares one instance
 * across the "activity" test collection. If the install log lacks the removeinstall success
 * marker, the constructor throws with the whole log. Helpers write posts as the admin, recover a
 * post's id from its URL and register new users through the captcha-checked form.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace BeldeRia.Tests.Http
{
    /// <summary>An installed site for the jobs that change data: users, posts, comments, uploads, links, trackbacks and the services.</summary>
    public class ActivityFixture : IDisposable
    {
        public readonly Site Site;
        public readonly Browser Admin;

        public ActivityFixture()
        {
            Site = new Site("activity", 8112);
            string install = Site.Install();
            if (!install.Contains("removeinstall: {\"Result\":true"))
                throw new InvalidOperationException(install);
            Admin = Site.NewBrowser();
            Admin.LogIn("admin", "admin123");
        }

        /// <summary>Writes a post as the admin and returns its id.</summary>
        public int Write(string title, string url, params string[] more)
        {
            // The fields are a flat name, value, name, value list, as Browser.Post expects. The
            // extra pairs in more are sent after these defaults.
            var fields = new System.Collections.Generic.List<string> { "title", title, "intro", "简介", "content", "<p>正文 <b>HTML</b></p>", "tags", "t1,t2",
                "come", "原创", "comeurl", Site.Base, "category", "1", "url", url, "keywords", "关键字", "description", "描述" };
            fields.AddRange(more);
            Page page = Admin.Post("/blog/post", fields.ToArray());
            // Success is known only from the title of the message page. Otherwise the whole
            // response text becomes the exception message.
            if (page.Message != "撰写新Blog成功.")
                throw new InvalidOperationException(page.Text);
            return Id(url);
        }

        public int Id(string url)
        {
            // The id is the number in the post page's trackback link. If the page has no such
            // link, the match is empty and int.Parse throws a FormatException.
            return int.Parse(Regex.Match(Admin.Get("/blog/urlview/" + url).Text, "/blog/trackback/(\\d+)").Groups[1].Value);
        }

        public Browser Register(string name, string password)
        {
            Browser browser = Site.NewBrowser();
            // Sets the captcha cookie to match this answer, so the registration's code check
            // passes.
            string code = browser.Captcha();
            Page page = browser.Post("/user/regpost", "username", name, "password", password, "password2", password, "code", code,
                "mail", name + "@localhost.org", "nickname", name, "sex", "1");
            if (page.Message != "用户注册成功")
                throw new InvalidOperationException(page.Text);
            return browser;
        }

        public void Dispose()
        {
            Site.Dispose();
        }
    }

    [CollectionDefinition("activity")]
    public class ActivityCollection : ICollectionFixture<ActivityFixture>
    {
    }
}
