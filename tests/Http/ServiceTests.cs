using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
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
            Assert.Equal("3", user.Element(ns + "RoleID").Value);
            Assert.Null(Soap("GetUser", "<username>admin</username><password>wrong</password>"));
            Assert.Null(Soap("GetFullUser", "<username>admin</username><password>wrong</password>"));
            Assert.Contains("admin@localhost", Soap("GetFullUser", "<username>admin</username><password>admin123</password>").ToString());
            Assert.Equal("管理员", Soap("GetRole", "<roleid>3</roleid>").Element(ns + "Name").Value);
            Assert.Equal("belderiaBeldeRiaUserCookie", Soap("GetSystemCookieName", "").Value);

            Browser browser = site.Site.NewBrowser();
            Assert.Equal("登陆成功", browser.LogIn("admin", "admin123").Message);
            string cookie = browser.UserCookie().Value;
            Page fromCookie = browser.Post("/webservice/Membership.asmx/GetUserFromCookie", "cookieString", cookie);
            Assert.Equal("admin", XDocument.Parse(fromCookie.Text).Root.Element(ns + "Name").Value);
            Page posted = browser.Post("/webservice/Membership.asmx/GetUser", "username", "admin", "password", "admin123");
            Assert.Equal("1", XDocument.Parse(posted.Text).Root.Element(ns + "ID").Value);
        }
    }
}
