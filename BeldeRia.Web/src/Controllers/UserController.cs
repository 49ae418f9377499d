/*
 * Handles the account pages of a blog site: login, logout, profile editing, profile viewing and
 * registration. Each action first checks a precondition, such as the request's origin, a logged-in
 * user (Membership.User.id) or the site's isreg setting, and returns an error page through Message
 * when the check fails. Login and registration check the typed verification code the same way. The
 * code is lowercased, joined to WebConfig.PasswordKey and MD5-hashed, then compared with a cookie
 * whose name starts with WebConfig.PrefixKey. That cookie is then expired, so each code serves one
 * submission. Profile edits load the full user with Membership.LoadFull before changing fields,
 * save them with BlogUser.Update and refresh the login state with Membership.Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;

using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;
using BeldeRia.Core.Service;
using BeldeRia.Core.Mvc;
using BeldeRia.Core.User;

namespace BeldeRia.Web.Controllers
{
    /// <summary>
    /// ValidateInput(false) turns off ASP.NET request validation for every action here, so form
    /// fields that contain markup reach the actions; the actions HtmlEncode user text themselves
    /// where they choose to.
    /// </summary>
    [ValidateInput(false), HandleBlogError]
    public class UserController : BlogBaseController
    {
        public UserController()
            : base()
        {
        }

        [ActionName("login")]
        public ActionResult Login()
        {
            // The title is the fixed login text followed by the site title from the configuration
            // of this controller's Provider.
            this.title = "用户登录 - " + Config.Get(this.Provider).title;

            return View("login");
        }

        [ActionName("checklogin")]
        public ActionResult CheckLogin(string username, string password, string code, int? savetime)
        {
            #region 基本验证
            // A post whose origin is another domain is rejected before any field or cookie is
            // read.
            if (Fetch.IsPostFromAnotherDomain)
            {
                return Message("提交数据非法", "请勿从非法站点提交数据.", MessageIcon.Error);
            }


            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(code))
            {
                return Message("信息不完整", "用户名,密码,验证码不能为空,请重新填写. ", MessageIcon.Error);

            }

            // savetime is nullable, so a missing or non-numeric form value binds to null and stops
            // here instead of failing model binding.
            if (!savetime.HasValue)
            {
                return Message("Cookie设置错误", "Cookie保持设置错误.", MessageIcon.Error);
            }
            #endregion

            #region 获取Cookie有效期
            // Maps savetime to an expiry: 1 gives a day, 2 a month and 3 a year. 0 gives MinValue,
            // and any other value, such as 4 or -1, gives MaxValue. Both of these sentinels later
            // select the Login overload without an expiry.
            DateTime cookieTime = DateTime.MaxValue;
            switch (savetime.Value)
            {
                case 0:
                    cookieTime = DateTime.MinValue; // 临时用户保持没有cookie，但是依然会检查用户信息
                    break;
                case 1:
                    cookieTime = DateTime.Now.AddDays(1);
                    break;
                case 2:
                    cookieTime = DateTime.Now.AddMonths(1);
                    break;
                case 3:
                    cookieTime = DateTime.Now.AddYears(1);
                    break;
                default:
                    cookieTime = DateTime.MaxValue;
                    break;
            }

            #endregion

            #region 检查验证码
            // The stored code is read from the request cookie; if the cookie has expired or was
            // never issued, login fails before the password is checked.
            var storeCode = base.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (storeCode == null)
            {
                return Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }
            // Lowercasing the input makes the check case-insensitive: "AbCd" and "abcd" produce
            // the same hash, so both match a cookie made from "abcd".
            if (Text.ToMD5(code.ToLower() + WebConfig.PasswordKey) != storeCode.Value)
            {
                return Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }

            #endregion

            // 删除Cookie中的验证码
            base.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode");
            // Remove only drops the cookie from the response collection. Adding an empty cookie
            // dated yesterday makes the browser discard its copy, so the next login needs a fresh
            // code.
            base.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode", string.Empty) { Expires = DateTime.Now.AddDays(-1) });

            bool loginResult = false;
            // Only the choices 1, 2 and 3 pass an explicit expiry; 0 and every unlisted value use
            // the two-argument overload.
            if (cookieTime != DateTime.MaxValue && cookieTime != DateTime.MinValue)
            {
                // The username is HTML-encoded before the lookup, matching the encoded name that
                // RegPost stores.
                loginResult = Membership.Login(Text.HtmlEncode(username), password, cookieTime);
            }
            else
            {
                loginResult = Membership.Login(Text.HtmlEncode(username), password);
            }

            if (loginResult == false)
            {
                return Message("用户登陆错误", "对不起,您输入的用户名或者密码有误,请返回重写输入.", MessageIcon.Error);
            }

            // Membership.User is read after a successful Login, so the greeting shows the newly
            // logged-in user's stored name.
            return Message("登陆成功", string.Format("<strong>{0}</strong>,欢迎您再次光临.", Membership.User.name), new RouteValueDictionary(new { controller = "blog", action = "index" }), "返回首页", MessageIcon.Empty);
        }

        [ActionName("logout")]
        public ActionResult Logout()
        {
            // Logout is reached by GET, so it checks for GET requests from another domain rather
            // than posts.
            if (Fetch.IsGetFromAnotherDomain)
            {
                return Message("提交数据非法", "请勿从非法站点提交数据.", MessageIcon.Error);
            }

            // A negative id marks an anonymous visitor, who gets a link to the login page instead.
            if (Membership.User.id < 0)
            {
                return Message("请先登陆系统", "您无权使用该功能,请先登陆系统.", new RouteValueDictionary(new { controller = "user", action = "login" }), "登陆系统", MessageIcon.Error);
            }

            Membership.Logout();
            return Message("退出系统", "退出登录成功.", new RouteValueDictionary(new { controller = "blog", action = "index" }), "单击返回首页", MessageIcon.Empty);
        }

        [ActionName("edit")]
        public ActionResult Edit()
        {
            if (Membership.User.id < 0)
            {
                return Message("用户未登陆", "对不起,您无法进行该操作,请登陆后再进行.", MessageIcon.Error);
            }

            // LoadFull fills the complete record, including userinfo, before the user becomes the
            // view model.
            this.Membership.LoadFull();
            this.ViewData.Model = this.Membership.User;
            this.title = string.Format("修改用户{0}的资料 - {1}", this.Membership.User.name, Config.Get(this.Provider).title);
            return View("edit");
        }

        /// <summary>
        /// 修改用户资料的动作
        /// </summary>
        /// <returns></returns>
        public ActionResult EditPost()
        {
            // The same login check as Edit, repeated because the form can be posted directly.
            if (Membership.User.id < 0)
            {
                return Message("用户未登陆", "对不起,您无法进行该操作,请登陆后再进行.", MessageIcon.Error);
            }
            // 获取完整的用户数据
            Membership.LoadFull();

            var oldPassword = base.Request.Form["oldpassword"];
            var password = base.Request.Form["password"];
            var confirmPassword = base.Request.Form["confirmpassword"];
            var nickName = base.Request.Form["nickname"];
            // TryParse leaves sex at 0 when the field is missing or not a number.
            var sex = 0; int.TryParse(base.Request.Form["sex"], out sex);
            var mail = base.Request.Form["email"];
            var face = base.Request.Form["face"];
            var signature = base.Request.Form["signature"];

            // The old password must match even when only profile fields change. The stored
            // password is a plain MD5 of the text, with no key appended, unlike the verification
            // code.
            if (Membership.User.password != Text.ToMD5(oldPassword))
            {
                return Message("您输入的密码有误.", "对不起,您输入的原密码有误.", MessageIcon.Error);
            }

            // When both new-password fields are empty they are equal, and the next check then
            // leaves the stored password unchanged.
            if (password != confirmPassword)
            {
                return Message("新密码输入错误", "对不起,您两次输入的新密码有误", MessageIcon.Error);
            }

            if (string.IsNullOrEmpty(password) == false)
            {
                // 如果新输入密码不为空
                Membership.User.password = Text.ToMD5(password);
            }
            // 开始赋值
            Membership.User.userinfo.face = Text.HtmlEncode(face);
            Membership.User.userinfo.mail = Text.HtmlEncode(mail);
            Membership.User.userinfo.nickname = Text.HtmlEncode(nickName);
            Membership.User.userinfo.sex = (short)sex;

            // The current Authority decides whether the signature keeps raw HTML or is encoded
            // like the other fields.
            if ((Membership.Authority as Authority).PostHtml)
            {
                // 允许HTML的情况下
                Membership.User.userinfo.signature = signature;
            }
            else
            {
                Membership.User.userinfo.signature = Text.HtmlEncode(signature);
            }
            // The record is saved before Membership.Write, so the login state written afterwards
            // reflects the saved values.
            BlogUser.Update(this.Provider, Membership.User);

            // 将修改的数据写入cookies
            Membership.Write();
            return Message("修改用户信息成功.", "恭喜,您修改用户信息成功", MessageIcon.Empty);
        }


        [ActionName("view")]
        public ActionResult ViewUser(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Message("空用户名", "请先指定查看的用户名", MessageIcon.Error);
            }

            // Get returns null when no user has this name, which shows the not-found message.
            var user = BlogUser.Get(this.Provider, name);
            if (user == null)
            {
                return Message("不存在该用户", "对不起,不存在该用户或者该用户的数据已经被删除", MessageIcon.Error);
            }
            // 完整的用户信息
            ViewData.Model = user;

            this.title = string.Format("查看用户{0}的资料 - {1}", user.name, Config.Get(this.Provider).title);

            return View("view");
        }

        /// <summary>
        /// A null step counts as 1. Any step other than 1 or 2 falls through to the agreement page,
        /// so the form appears only for step=2.
        /// </summary>
        public ActionResult Reg(int? step)
        {
            lb_config config = Config.Get(this.Provider);

            if (config.isreg == false)
            {
                return Message("您无权进行该操作", "对不起,本站暂不提供用户注册.", MessageIcon.Error);
            }

            // 显示阅读注册协议
            switch (step ?? 1)
            {
                case 1:
                    return View("reginfo"); // 显示用户注册协议
                case 2:
                    return View("reg"); // 显示用户注册表单
            }

            return View("reginfo"); // 显示用户注册协议
        }

        public ActionResult RegPost()
        {
            lb_config config = Config.Get(this.Provider);

            if (config.isreg == false)
            {
                return Message("您无权进行该操作", "对不起,本站暂不提供用户注册.", MessageIcon.Error);
            }

            var username = base.Request.Form["username"];
            var password = base.Request.Form["password"];
            var password2 = base.Request.Form["password2"];
            var checkcode = base.Request.Form["code"];
            var mail = base.Request.Form["mail"];
            var nickname = base.Request.Form["nickname"];
            var sex = 0; int.TryParse(base.Request.Form["sex"], out sex);

            // Null fields become empty strings and are trimmed, so the length checks below count
            // trimmed text; "  a " has length 1 and is rejected.
            username = (username ?? string.Empty).Trim();
            password = (password ?? string.Empty).Trim();
            password2 = (password2 ?? string.Empty).Trim();
            mail = (mail ?? string.Empty).Trim();
            nickname = (nickname ?? string.Empty).Trim();

            #region 数据有效性判断

            // Allowed lengths run from 2 to 24 inclusive: "ab" passes and "a" fails.
            if (username.Length < 2 || username.Length > 24)
            {
                return Message("提交信息有误", "用户名由2到24个字符组成.", MessageIcon.Error);
            }

            if (password != password2)
            {
                return Message("提交信息有误", "两次提交的密码不相同.", MessageIcon.Error);
            }

            // Allowed password lengths run from 6 to 16 inclusive after trimming; password2
            // already equals password at this point.
            if (password.Length < 6 | password.Length > 16)
            {
                return Message("提交信息有误", "密码必须是6到16个字符，建议使用英文和符号混合.", MessageIcon.Error);
            }

            if (string.IsNullOrEmpty(checkcode))
            {
                return Message("提交信息有误", "验证码不能为空", MessageIcon.Error);
            }

            if (string.IsNullOrEmpty(mail) || Text.IsMail(mail) == false)
            {
                return Message("提交信息有误", "邮件格式错误", MessageIcon.Error);
            }

            // The code is checked only after every field is valid, using the same cookie scheme as
            // CheckLogin, and the cookie is cleared the same way.
            var storeCode = base.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (storeCode == null)
            {
                return Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }
            if (Text.ToMD5(checkcode.ToLower() + WebConfig.PasswordKey) != storeCode.Value)
            {
                return Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }

            // 删除Cookie中的验证码
            base.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode");
            base.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode", string.Empty) { Expires = DateTime.Now.AddDays(-1) });

            // Names are stored HTML-encoded, so the lookup encodes first. The banned-name check
            // that follows splits baduser on '|' and compares each trimmed entry with the raw
            // trimmed username, case-sensitively.
            lb_user existUser = BlogUser.Get(this.Provider, Text.HtmlEncode(username));
            if (existUser != null)
            {
                return Message("该用户名不能注册", "对不起,该用户名已经被占用,请更换用户名后再次注册.", MessageIcon.Error);
            }

            // 检查是否是受禁止用户名
            if (Config.Get(this.Provider).baduser.Split('|').Count(u => u.Trim() == username) > 0)
            {
                return Message("该用户名不能注册", "对不起,该用户名不允许注册.", MessageIcon.Error);
            }

            #endregion

            #region 生成用户对象并插入数据库

            // The name is encoded and the password MD5-hashed exactly as CheckLogin and EditPost
            // expect when they compare them later.
            existUser = new lb_user();
            existUser.name = Text.HtmlEncode(username);
            existUser.password = Text.ToMD5(password);
            existUser.postnum = 0;
            existUser.typeid = 2; // 注册用户
            // 用户信息
            existUser.userinfo = new lb_userinfo();
            existUser.userinfo.mail = mail;
            existUser.userinfo.nickname = nickname;
            existUser.userinfo.regip = Fetch.UserIp;
            existUser.userinfo.regtime = DateTime.Now;
            existUser.userinfo.sex = (short)sex;
            // After the insert, the new user is logged in with the stored encoded name and the
            // plain trimmed password, using the overload without an expiry.
            BlogUser.Insert(this.Provider, existUser);
            #endregion

            #region 用户注册成功,处理
            // 自动登陆
            Membership.Login(existUser.name, password);
            #endregion

            #region 跳转到下一页
            return Message("用户注册成功", string.Format("恭喜{0},您已经注册成功并登陆,请返回首页查看.", Text.HtmlEncode(username)), new { controller = "blog", action = "index" }, "返回首页", MessageIcon.Empty);
            #endregion
        }
    }
}
