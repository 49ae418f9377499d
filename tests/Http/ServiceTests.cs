/*
 * Checks the site's web services from outside: the membership ASMX service over SOAP and over HTTP
 * form posts, and the WCF blog service through a channel built from its contract. Soap wraps a
 * method call in a SOAP 1.1 envelope and returns the result element, or null when the reply has
 * none, as for a wrong password. The blog service test shows the token rule: Login returns a token
 * that each write below needs, and a bad token or password raises a fault. The last test restarts
 * the site and makes a WCF call its first request.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using BeldeRia.Core.Entities;
using BeldeRia.WcfService;
using Xunit;

namespace BeldeRia.Tests.Http
{
    [Collection("activity")]
    public class ServiceTests
    {
        readonly ActivityFixture site;

        public ServiceTests(ActivityFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Puts the body into the envelope as raw XML and posts it with the SOAPAction header that
        /// SOAP 1.1 uses to pick the method. It then returns the first element named after the
        /// method plus "Result" in the service namespace.
        /// </summary>
        XElement Soap(string method, string body)
        {
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + method + " xmlns=\"http://blog.example/\">" + body + "</" + method + "></soap:Body></soap:Envelope>";
            var request = new HttpRequestMessage(HttpMethod.Post, site.Site.Base + "/webservice/Membership.asmx") { Content = new StringContent(envelope, Encoding.UTF8, "text/xml") };
            request.Headers.Add("SOAPAction", "\"http://blog.example/" + method + "\"");
            XNamespace ns = "http://blog.example/";
            return XDocument.Parse(site.Site.NewBrowser().Send(request).Text).Descendants(ns + method + "Result").FirstOrDefault();
        }

        [Fact]
        public void MembershipServiceAnswersOverSoapAndHttpPost()
        {
            XNamespace ns = "http://blog.example/";
            XElement user = Soap("GetUser", "<username>admin</username><password>admin123</password>");
            Assert.Equal("admin", user.Element(ns + "Name").Value);
            // RoleID 3 is the role that GetRole below names as the administrator.
            Assert.Equal("3", user.Element(ns + "RoleID").Value);
            Assert.Null(Soap("GetUser", "<username>admin</username><password>wrong</password>"));
            Assert.Null(Soap("GetFullUser", "<username>admin</username><password>wrong</password>"));
            Assert.Contains("admin@localhost", Soap("GetFullUser", "<username>admin</username><password>admin123</password>").ToString());
            Assert.Equal("管理员", Soap("GetRole", "<roleid>3</roleid>").Element(ns + "Name").Value);

            Browser browser = site.Site.NewBrowser();
            Assert.Equal("登陆成功", browser.LogIn("admin", "admin123").Message);
            // The value of the login cookie, sent as a form field, lets GetUserFromCookie find the
            // logged-in user.
            string cookie = browser.UserCookie().Value;
            Page fromCookie = browser.Post("/webservice/Membership.asmx/GetUserFromCookie", "cookieString", cookie);
            Assert.Equal("admin", XDocument.Parse(fromCookie.Text).Root.Element(ns + "Name").Value);
            Page posted = browser.Post("/webservice/Membership.asmx/GetUser", "username", "admin", "password", "admin123");
            // The plain form post to GetUser returns the admin user, whose ID is 1.
            Assert.Equal("1", XDocument.Parse(posted.Text).Root.Element(ns + "ID").Value);
        }

        ChannelFactory<IBlogService> BlogService()
        {
            // 4194304 bytes is 4 MiB, raised from the binding's default of 65536 so larger replies
            // can be received.
            return new ChannelFactory<IBlogService>(new BasicHttpBinding { MaxReceivedMessageSize = 4194304 },
                new EndpointAddress(site.Site.Base + "/service/BlogService.svc"));
        }

        [Fact]
        public void BlogServiceReadsAndWritesWithALoginToken()
        {
            var factory = BlogService();
            IBlogService service = factory.CreateChannel();
            Assert.Equal("BeldeRia", service.GetConfig().title);
            Assert.Equal(3, service.GetCategories().Count);
            Assert.Throws<FaultException>(() => service.Login("admin", "wrong"));
            string token = service.Login("admin", "admin123");
            Assert.Equal("admin", service.GetCurrentUser(token).name);

            // The counts taken before the add are the baseline: one more after the add, and the
            // shown count back to the same after the delete.
            int count = service.CountBlog(null, BlogState.Show);
            int posts = service.GetState().blognum;
            var blog = new lb_blog { title = "Dan's 服务日志", intro = "简介", content = "服务正文", categoryid = 1 };
            // A bad token raises a fault, and the counts checked below show nothing was added.
            Assert.Throws<FaultException>(() => service.AddBlog("bad", blog));
            service.AddBlog(token, blog);
            Assert.Equal(count + 1, service.CountBlog(null, BlogState.Show));
            Assert.Equal(posts + 1, service.GetState().blognum);
            // no state flag lists every post
            Assert.NotEmpty(service.GetBlogList(null, 1, BlogState.None));
            // Single fails unless exactly one shown post matches the title fragment with its
            // apostrophe.
            int id = service.SearchBlogListByTitle("Dan's", 1, BlogState.Show).Single().id;
            Assert.Equal("服务正文", service.GetBlog(id).content);

            service.AddComment(token, new lb_comment { blogid = id, content = "服务评论" });
            // The ten newest comments include the new one, found by its content.
            int comment = service.GetTopCommentList(10).Single(c => c.content == "服务评论").id;
            Assert.Throws<FaultException>(() => service.DeleteComment("bad", comment));
            service.DeleteComment(token, comment);
            Assert.DoesNotContain(service.GetTopCommentList(10), c => c.id == comment);
            Assert.Throws<FaultException>(() => service.DeleteBlog("bad", id));
            service.DeleteBlog(token, id);
            // GetBlog returns null for a deleted post.
            Assert.Null(service.GetBlog(id));
            Assert.Equal(count, service.CountBlog(null, BlogState.Show));
            factory.Close();
        }

        [Fact]
        public void AnInstalledSiteKeepsItsPostsOverARestartWhenAWcfCallComesFirst()
        {
            // The post is written before the restart, so it must survive it.
            site.Write("重启之前", "before-restart");
            site.Site.Restart();
            var factory = BlogService();
            // The WCF call is the first request after the restart; the web pages must still
            // redirect to the installed route and list the post.
            Assert.Equal("BeldeRia", factory.CreateChannel().GetConfig().title);
            factory.Close();
            Page home = site.Site.NewBrowser().Get("/");
            Assert.Equal(site.Site.Base + "/blog/index", home.Url);
            Assert.Contains("重启之前", home.Titles);
        }
    }
}
