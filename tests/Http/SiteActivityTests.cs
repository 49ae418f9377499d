/*
 * Tests visitor and user activity on the shared activity site: file upload, comments, friend-link
 * applications and trackbacks. Each test writes its own posts through the fixture and checks the
 * outcome as the admin, a registered user or a guest browser. Forms that need a captcha get its
 * answer from Captcha just before posting, and a solved answer cannot be used twice. One test
 * edits the site's SQLite database file directly to mark a link as shown and on the index.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace BeldeRia.Tests.Http
{
    [Collection("activity")]
    public class SiteActivityTests
    {
        readonly ActivityFixture site;

        public SiteActivityTests(ActivityFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Takes the text of the first paragraph and drops a link around it if there is one; for
        /// example &lt;p&gt;&lt;a href="x"&gt;done&lt;/a&gt;&lt;/p&gt; gives "done".
        /// </summary>
        static string UploadMessage(Page page)
        {
            return Regex.Match(page.Text, "<p>(?:<a [^>]*>)?(.*?)(?:</a>)?</p>").Groups[1].Value;
        }

        [Fact]
        public void UploadSavesWithinTheLimitsAndTheLinkDownloads()
        {
            Assert.Contains("enctype=\"multipart/form-data\"", site.Admin.Get("/blog/upload").Text);
            // The trailing pair sends an extra "upload" form field with the value 1 next to the
            // file.
            Page saved = site.Admin.PostFile("/blog/upload", "file", "notes.txt", Encoding.UTF8.GetBytes("上传的内容"), "upload", "1");
            Assert.Equal("文件上传成功,返回继续操作", UploadMessage(saved));
            // The download link is taken from the fileurl anchor and fetched by a new browser,
            // which must get the uploaded text back.
            Page download = site.Site.NewBrowser().Get(Regex.Match(saved.Text, "id=\"fileurl\" href=\"([^\"]*)\"").Groups[1].Value);
            Assert.Equal("上传的内容", download.Text);

            // An .exe upload is refused by its type.
            Assert.StartsWith("文件上传错误,不允许上传该类型的文件", UploadMessage(site.Admin.PostFile("/blog/upload", "file", "run.exe", new byte[10], "upload", "1")));
            // 1025 × 1024 = 1,049,600 bytes, one KiB over 1 MiB, is refused by its size.
            Assert.StartsWith("文件上传错误,上传文件大小超过限制", UploadMessage(site.Admin.PostFile("/blog/upload", "file", "big.txt", new byte[1025 * 1024], "upload", "1")));
            // A guest browser may not upload at all.
            Assert.Equal("对不起,您无权上传文件.", UploadMessage(site.Site.NewBrowser().PostFile("/blog/upload", "file", "notes.txt", new byte[10], "upload", "1")));
        }

        [Fact]
        public void CommentsFromGuestsAndUsersWithBadWordsReplacedAndDeleted()
        {
            int id = site.Write("可评论", "commented");
            int locked = site.Write("锁定", "locked", "islock", "true");
            Browser guest = site.Site.NewBrowser();
            Assert.Equal("提交评论成功.", guest.Post("/blog/commentpost/" + id, "username", "路人甲", "code", guest.Captcha(), "content", "说 badword 了 <i>斜体</i>").Message);
            // Captcha is fetched again first, because the successful post used up the previous
            // answer; with a live captcha a wrong code is reported as wrong.
            guest.Captcha();
            Assert.Equal("验证码错误", guest.Post("/blog/commentpost/" + id, "username", "路人甲", "code", "wrong", "content", "x").Message);
            // A post written with islock refuses comments even with a correct captcha.
            Assert.Equal("无法评论该日志", guest.Post("/blog/commentpost/" + locked, "username", "路人甲", "code", guest.Captcha(), "content", "x").Message);
            // A guest may not comment under a registered user's name.
            Assert.Equal("您无权使用该用户名.", guest.Post("/blog/commentpost/" + id, "username", "admin", "code", guest.Captcha(), "content", "x").Message);
            Browser user = site.Register("commenter", "pw1234");
            Assert.Equal("提交评论成功.", user.Post("/blog/commentpost/" + id, "username", "commenter", "code", user.Captcha(), "content", "用户评论").Message);
            // The admin sends html=true, so the bold tag is kept but its event attributes are
            // dropped, as the check below shows.
            Assert.Equal("提交评论成功.", site.Admin.Post("/blog/commentpost/" + id, "username", "admin", "code", site.Admin.Captcha(), "content", "<b onclick=\"like()\" onmouseover=\"hint()\">管理员</b>", "html", "true").Message);

            Page post = site.Admin.Get("/blog/view/" + id);
            // For the guest the bad word is replaced by "*" and the markup is HTML-encoded, both
            // in the comment body and in the latest-comment link.
            Assert.Contains("<div>说 * 了 &lt;i&gt;斜体&lt;/i&gt;</div>", post.Text);
            Assert.Contains("路人甲: 说 * 了 &lt;i&gt;斜体&lt;/i&gt;</a>", post.Text);
            Assert.Contains("用户评论", post.Text);
            Assert.Contains("<div><b>管理员</b></div>", post.Text);
            // Three comments were accepted, so the count reads 3.
            Assert.Contains("评论 3", post.Text);
            // Takes the first delete link on the page, which is the guest's comment, as the check
            // after the delete shows.
            string comment = Regex.Match(post.Text, "/blog/commentdelete/(\\d+)").Groups[1].Value;
            // The registered user may not delete it; the admin may.
            Assert.Equal("您无权进行该操作", user.Get("/blog/commentdelete/" + comment).Message);
            Assert.Equal("删除评论成功.", site.Admin.Get("/blog/commentdelete/" + comment).Message);
            Assert.DoesNotContain("说 * 了", site.Admin.Get("/blog/view/" + id).Text);
        }

        [Fact]
        public void LinkApplicationsAreStoredAndOnlyLinksMarkedShownAppear()
        {
            Browser guest = site.Site.NewBrowser();
            Assert.Equal("申请提交成功", guest.Post("/blog/linkpost", "linkname", "友站甲", "linkurl", "http://friend-a.example/", "linkimage", "", "code", guest.Captcha()).Message);
            // a solved captcha is used up
            Assert.Equal("验证码过期", guest.Post("/blog/linkpost", "linkname", "友站乙", "linkurl", "http://friend-b.example/", "linkimage", "", "code", "abc12").Message);
            guest.Captcha();
            Assert.Equal("验证码错误", guest.Post("/blog/linkpost", "linkname", "友站乙", "linkurl", "http://friend-b.example/", "linkimage", "", "code", "wrong").Message);
            // A new application is stored but not shown on the links page.
            Assert.DoesNotContain("friend-a.example", guest.Get("/blog/link").Text);

            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(site.Site.SiteDir, "App_Data", "blog.db3")))
            {
                connection.Open();
                // Sets both the shown and the index flags of the first application.
                new SQLiteCommand("update [lb_friendlink] set [isshow]=1, [isindex]=1 where [name]='友站甲'", connection).ExecuteNonQuery();
            }
            // a new application clears the cached list
            guest.Post("/blog/linkpost", "linkname", "友站丙", "linkurl", "http://friend-c.example/", "linkimage", "", "code", guest.Captcha());
            // The first link now shows, while the newest application stays hidden.
            Page links = guest.Get("/blog/link");
            Assert.Contains("href=\"http://friend-a.example/\"", links.Text);
            Assert.DoesNotContain("friend-c.example", links.Text);
        }

        [Fact]
        public void TrackbackIsAnsweredAndListed()
        {
            int id = site.Write("被引用", "tracked");
            // The first trackback comes from the test's own address and is accepted with error 0.
            Page answer = site.Site.NewBrowser().Post("/blog/trackback/" + id, "title", "引用我的文章", "excerpt", "文章摘要", "url", "http://127.0.0.1/other/1", "blog_name", "另一个博客");
            Assert.Contains("<error>0</error>", answer.Text);
            // a second blog, seen through a proxy: one IP may send one trackback in five minutes
            var second = new HttpRequestMessage(HttpMethod.Post, site.Site.Base + "/blog/trackback/" + id) { Content = new FormUrlEncodedContent(new Dictionary<string, string> {
                { "title", "第二篇引用" }, { "excerpt", "第二个摘要" }, { "url", "http://127.0.0.2/other/2" }, { "blog_name", "第三个博客" } }) };
            // The header gives a different client address, so the one-per-five-minutes rule does
            // not refuse this second trackback.
            second.Headers.Add("X-Forwarded-For", "10.0.0.2");
            Assert.Contains("<error>0</error>", site.Site.NewBrowser().Send(second).Text);
            Page list = site.Site.NewBrowser().Get("/blog/track/" + id);
            Assert.Contains("<title>引用我的文章</title>", list.Text);
            Assert.Contains("文章摘要", list.Text);
            Assert.Contains("<title>第二篇引用</title>", list.Text);
            // Each listed trackback links back to the post, so the post's view URL appears as a
            // link twice.
            Assert.Equal(2, Regex.Matches(list.Text, "<link>" + site.Site.Base + "/blog/view/" + id + "</link>").Count);
        }
    }
}
