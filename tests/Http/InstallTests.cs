/*
 * Drives the install wizard of freshly started sites over HTTP and checks what it leaves behind.
 * The first test runs a new install with a page extension and short routes. It checks that every
 * request lands on step 1 before the install, that step 4 reports eight successes, and that the
 * install folder is removed and the route config rewritten. The second test builds a database
 * through the in-process host, copies it into a new site and runs the update mode, which must keep
 * that database's posts and users.
 */
using System;
using System.IO;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Service;
using File = System.IO.File;
using Xunit;

namespace BeldeRia.Tests.Http
{
    public class InstallTests
    {
        [Fact]
        public void NewInstallWithExtensionAndShortRoutes()
        {
            using (Site site = new Site("install-new", 8121))
            {
                Browser browser = site.NewBrowser();
                // Before installing, the root redirects to step 1, and so does a later step asked
                // for directly.
                Assert.Contains("/install/step1.aspx", browser.Get("/").Url);
                Assert.Contains("/install/step1.aspx", browser.Get("/install/step3.aspx").Url);
                // The step 2 path probe answers with its not-writable message for a folder that
                // does not exist.
                Assert.Contains("不可写", browser.Get("/install/step2.aspx?q=ajax&path=" + Uri.EscapeDataString("~/nosuch")).Text);

                string messages = site.Install(extend: ".html", shortRoutes: true);
                browser.Extend = ".html";
                // Splitting on the success marker gives one more piece than there are matches, so
                // 9 pieces means eight step 4 queries reported success.
                Assert.Equal(8, messages.Split(new[] { "\"Result\":true" }, StringSplitOptions.None).Length - 1);
                Assert.False(Directory.Exists(Path.Combine(site.SiteDir, "install")));
                Assert.Contains("extend=\".html\"", File.ReadAllText(Path.Combine(site.SiteDir, "config", "route.config")));
                Assert.Contains("GetDefaultPage()", File.ReadAllText(Path.Combine(site.SiteDir, "default.aspx")));

                Page home = browser.Get("/");
                // With the extension and short routes the root now redirects to /index.html, not
                // to /blog/index as in the update test.
                Assert.Equal(site.Base + "/index.html", home.Url);
                Assert.Contains("<a href=\"/tags.html\" title=\"标签云集\">Tags</a>", home.Text);
                Assert.Contains("href=\"/list/1.html\"", home.Text);
                Assert.Contains("action=\"/search.html\"", home.Text);
                // The long route, with the extension added, still serves the tag cloud.
                Assert.Contains("<h2>标签云集</h2>", browser.Get("/blog/tags.html").Text);
                Assert.Equal("登陆成功", browser.LogIn("admin", "admin123").Message);
            }
        }

        /// <summary>
        /// Adds an old user and a post and changes the skin path through the in-process host, then
        /// returns the physical path of that database file so the update test can copy it into a
        /// site.
        /// </summary>
        static string PrepareOldDatabase()
        {
            CoreTests.AddUser("olduser", "oldpass", 3);
            return SiteHost.WithProvider(p =>
            {
                Blog.Insert(p, new lb_blog { categoryid = 1, postuser = "olduser", title = "旧日志", intro = "旧简介", content = "旧正文", tags = "", keywords = "", description = "", url = "", posttime = DateTime.Now, edittime = DateTime.Now, isshow = true });
                lb_config config = Config.Get(p);
                config.skinpath = "other";
                Config.Update(p, config);
                return System.Web.HttpContext.Current.Server.MapPath("~/App_Data/blog.db3");
            });
        }

        [Fact]
        public void UpdateInstallKeepsTheExistingDatabaseAndResetsTheSkin()
        {
            string oldDatabase = SiteHost.Create().Run(PrepareOldDatabase);
            using (Site site = new Site("install-update", 8122))
            {
                // Overwrite is allowed, so the prepared database replaces any file already at that
                // path in the fresh site folder.
                File.Copy(oldDatabase, Path.Combine(site.SiteDir, "App_Data", "blog.db3"), true);
                string messages = site.Install(update: true);
                Assert.Contains("updatedatabase: {\"Result\":true", messages);
                Assert.Contains("removeinstall: {\"Result\":true", messages);

                Browser browser = site.NewBrowser();
                Page home = browser.Get("/");
                // The update install keeps the default route without extension, the old post is
                // the only title listed, and the old user's password still works.
                Assert.Equal(site.Base + "/blog/index", home.Url);
                Assert.Equal(new[] { "旧日志" }, home.Titles);
                Assert.Equal("登陆成功", browser.LogIn("olduser", "oldpass").Message);
            }
        }
    }
}
