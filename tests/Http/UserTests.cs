/*
 * Runs xUnit tests of the site's user pages over HTTP: registration, captcha-checked login with
 * cookie lifetimes, logout, and profile editing. Each test drives its own Browser from the shared
 * ActivityFixture, and each test uses its own user names, so accounts made in one test do not
 * clash with another's. Form posts need a fresh captcha answer first, which the Register helper
 * and the login calls fetch through Browser.Captcha just before posting.
 */
using System;
using System.Net;
using BeldeRia.Core.User;
using Xunit;

namespace BeldeRia.Tests.Http
{
    /// <summary>
    /// Puts the class in the xUnit collection named activity, whose tests share its fixture and are
    /// not run in parallel with each other.
    /// </summary>
    [Collection("activity")]
    public class UserTests
    {
        readonly ActivityFixture site;

        public UserTests(ActivityFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Fetches a captcha first so the browser holds a matching answer, then posts a complete
        /// form with equal passwords; passing code replaces that answer, which is how a wrong
        /// captcha is tested.
        /// </summary>
        Page Register(Browser browser, string name, string mail, string code = null)
        {
            string answer = browser.Captcha();
            return browser.Post("/user/regpost", "username", name, "password", "pw1234", "password2", "pw1234", "code", code ?? answer,
                "mail", mail, "nickname", name, "sex", "1");
        }

        [Fact]
        public void RegistrationShowsTheAgreementAndChecksTheForm()
        {
            Browser browser = site.Site.NewBrowser();
            Assert.Contains("href=\"/user/reg/2\"", browser.Get("/user/reg").Text);
            Assert.Contains("action=\"/user/regpost\"", browser.Get("/user/reg/2").Text);
            // The failing posts come first, while newbie does not yet exist; each is refused
            // before any account is made, so the later successful registration still works.
            Assert.Equal("验证码错误", Register(browser, "newbie", "newbie@localhost.org", "wrong").Message);
            Assert.Equal("提交信息有误", Register(browser, "newbie", "not-a-mail").Message);
            // The name administrator is refused even with a valid captcha and mail.
            Assert.Equal("该用户名不能注册", Register(browser, "administrator", "a@localhost.org").Message);
            Assert.Equal("用户注册成功", Register(browser, "newbie", "newbie@localhost.org").Message);
            Assert.Contains("<h2>用户资料 - newbie</h2>", browser.Get("/user/view/newbie").Text);
            // A second browser registering the now existing name newbie gets the same refusal as a
            // forbidden name.
            Assert.Equal("该用户名不能注册", Register(site.Site.NewBrowser(), "newbie", "other@localhost.org").Message);
        }

        [Fact]
        public void LoginKeepsTheCookieAsLongAsAskedAndLogsOut()
        {
            site.Register("keeper", "pw1234");
            Browser browser = site.Site.NewBrowser();
            // A wrong password with a valid captcha fails as a login error, not a captcha error.
            Assert.Equal("用户登陆错误", browser.Post("/user/checklogin", "username", "keeper", "password", "bad", "code", browser.Captcha(), "savetime", "0").Message);
            // a captcha cookie that the client hashed itself, without the site's key, is refused
            Assert.Equal("验证码错误", browser.Post("/user/checklogin", "username", "keeper", "password", "pw1234", "code", browser.Captcha("abc12", ""), "savetime", "0").Message);
            // Expected expiry for each savetime value: 0 gives a session cookie, whose Expires
            // reads as DateTime.MinValue, while 1, 2 and 3 ask for about a day, a month and a
            // year.
            DateTime[] expires = { DateTime.MinValue, DateTime.Now.AddDays(1), DateTime.Now.AddMonths(1), DateTime.Now.AddYears(1) };
            for (int savetime = 0; savetime < expires.Length; savetime++)
            {
                Page page = browser.Post("/user/checklogin", "username", "keeper", "password", "pw1234", "code", browser.Captcha(), "savetime", savetime.ToString());
                Assert.Equal("登陆成功", page.Message);
                // The login cookie, decrypted with the site's password key, carries an empty
                // password field.
                Assert.Equal(string.Empty, SecurityCookie.DecryptFromBase64(browser.UserCookie().Value, Site.PasswordKey).password);
                DateTime expire = browser.UserCookie().Expires;
                if (savetime == 0)
                    Assert.Equal(DateTime.MinValue, expire);
                else
                    Assert.InRange(expire, expires[savetime].AddDays(-1), expires[savetime].AddDays(1));
            }
            Assert.Equal("退出系统", browser.Get("/user/logout").Message);
            // After logout the same browser is treated as anonymous on the edit page.
            Assert.Equal("用户未登陆", browser.Get("/user/edit").Message);
        }

        [Fact]
        public void ProfileEditChangesThePasswordAndTheProfile()
        {
            // site.Register returns a browser already logged in as the new user, so the edit page
            // opens without a login step.
            Browser browser = site.Register("editor", "pw1234");
            Assert.Contains("<h2>修改资料 - editor</h2>", browser.Get("/user/edit").Text);
            Page page = browser.Post("/user/editpost", "oldpassword", "pw1234", "password", "pw5678", "confirmpassword", "pw5678",
                "nickname", "新昵称", "sex", "0", "email", "editor@localhost.org", "face", "", "signature", "<b>我的</b>签名");
            Assert.Equal("修改用户信息成功.", page.Message);
            Page profile = site.Site.NewBrowser().Get("/user/view/editor");
            Assert.Contains("<dd>新昵称</dd>", profile.Text);
            // The signature's markup comes back HTML-escaped, both on the public profile and
            // inside the edit form's textarea.
            Assert.Contains("<dd>&lt;b&gt;我的&lt;/b&gt;签名</dd>", profile.Text);
            Assert.Contains(">&lt;b&gt;我的&lt;/b&gt;签名</textarea>", browser.Get("/user/edit").Text);
            // Fresh browsers prove the password change took effect: the old password now fails and
            // the new one succeeds.
            Assert.Equal("用户登陆错误", site.Site.NewBrowser().LogIn("editor", "pw1234").Message);
            Assert.Equal("登陆成功", site.Site.NewBrowser().LogIn("editor", "pw5678").Message);
        }
    }
}
