/*
 * Installs a site named "blog" on port 8111 and fills it once for the "blog" test collection. The
 * posts use the URLs post-1 to post-12, and SecondPost is read from the trackback link on post-2's
 * page. The constructor throws if the install or any post fails.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace BeldeRia.Tests.Http
{
    /// <summary>An installed site with twelve posts by the admin (a quote in a tag and in the fifth title), a guest comment and a trackback on the second post.</summary>
    public class BlogFixture : IDisposable
    {
        public readonly Site Site;
        public readonly Browser Admin;
        public readonly int SecondPost;

        public BlogFixture()
        {
            Site = new Site("blog", 8111);
            string install = Site.Install();
            if (!install.Contains("removeinstall: {\"Result\":true"))
                throw new InvalidOperationException(install);
            Admin = Site.NewBrowser();
            Admin.LogIn("admin", "admin123");
            for (int i = 1; i <= 12; i++)
            {
                // Each post gets the tags mono, O'Brien and its own tagN. So mono and O'Brien are
                // on all twelve posts, and each tagN is on one post.
                Page page = Admin.Post("/blog/post", "title", i == 5 ? "日志5 O'Brien's day" : "日志" + i, "intro", "简介" + i, "content", "正文" + i,
                    "tags", "mono,O'Brien,tag" + i, "come", "原创", "comeurl", Site.Base, "category", "1", "url", "post-" + i,
                    "keywords", "k", "description", "d");
                if (page.Message != "撰写新Blog成功.")
                    throw new InvalidOperationException(page.Text);
            }
            SecondPost = int.Parse(Regex.Match(Admin.Get("/blog/urlview/post-2").Text, "/blog/trackback/(\\d+)").Groups[1].Value);
            Browser guest = Site.NewBrowser();
            string code = guest.Captcha();
            // The comment and trackback responses are not checked. A failure here only shows in
            // tests that look for them.
            guest.Post("/blog/commentpost/" + SecondPost, "username", "路人", "code", code, "content", "沙发");
            guest.Post("/blog/trackback/" + SecondPost, "title", "引用标题", "excerpt", "引用摘要", "url", "http://127.0.0.1/other", "blog_name", "别的博客");
        }

        public void Dispose()
        {
            Site.Dispose();
        }
    }

    [CollectionDefinition("blog")]
    public class BlogCollection : ICollectionFixture<BlogFixture>
    {
    }
}
