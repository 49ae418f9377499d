/*
 * Handles the guestbook's user actions: the login page, checking a login, logging out, editing and
 * saving the current user's profile, viewing another user's profile, and registering. Login and
 * registration share one captcha check. The submitted code is lowercased, joined with
 * WebConfig.PasswordKey and hashed with ToMD5, then compared with a prefixed cookie, which is
 * expired once it matches. The logout and profile actions read Membership.User and treat a
 * negative id as not logged in. Each failed check returns early through this.Message with an error
 * icon, so later steps run only after every earlier check has passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using BeldeRia.Core;
using BeldeRia.Core.Utils;
using BeldeRia.Core.User;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Service;

namespace BeldeRia.Core.Mvc.Controllers
{
    /// <summary>
    /// “留言板”用户中央模块.
    /// </summary>
    [HandleBlogError]
    [ValidateInput(false)]
    public class UserController : BlogBaseController
    {
        /// <summary>
        /// 用户中央构造函数.
        /// </summary>
        public UserController()
            : base()
        {
        }

        /// <summary>
        /// 用户登录页面.
        /// </summary>
        /// <returns></returns>
        [ActionName("login")]
        public ActionResult Login()
        {
            this.title = "用户登录 - " + Config.Get(this.Provider).title;
            return this.View("login");
        }

        /// <summary>
        /// 登陆用户.
        /// </summary>
        /// <param name="username">要登陆的用户名.</param>
        /// <param name="password">密码.</param>
        /// <param name="code">验证码.</param>
        /// <param name="savetime">保持时间.</param>
        /// <returns></returns>
        [ActionName("checklogin")]
        public ActionResult CheckLogin(string username, string password, string code, int? savetime)
        {
            // A login posted from another domain is rejected before any field is read, so such a
            // request never clears the captcha cookie.
            if (Fetch.IsPostFromAnotherDomain)
            {
                return this.Message("提交数据非法", "请勿从非法站点提交数据.", MessageIcon.Error);
            }

            // All three fields are required. Savetime is checked on its own because a missing or
            // unparsable value binds as null.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(code))
            {
                return this.Message("信息不完整", "用户名,密码,验证码不能为空,请重新填写. ", MessageIcon.Error);
            }

            if (!savetime.HasValue)
            {
                return this.Message("Cookie设置错误", "Cookie保持设置错误.", MessageIcon.Error);
            }

            DateTime time = DateTime.Now;
            // Turns savetime into an expiry. 0 gives DateTime.MinValue, which later selects the
            // login without an expiry. 1, 2 and 3 add a day, a month or a year to now, and any
            // other value, negative ones included, adds 100 years. For example, savetime 2 at
            // 10:00 gives 10:00 one month later.
            switch (savetime.Value)
            {
                case 0: //浏览器本次会话的Cookie
                    time = DateTime.MinValue;
                    break;
                case 1: //一天有效的Cookie
                    time = time.AddDays(1);
                    break;
                case 2: //一个月的Cookie
                    time = time.AddMonths(1);
                    break;
                case 3: //一年有效的Cookie
                    time = time.AddYears(1);
                    break;
                default: //永久的
                    time = time.AddYears(100);
                    break;
            }

            #region 验证验证码

            // The captcha cookie carries a hash, not the code itself; without the cookie the code
            // is treated as expired.
            HttpCookie checkCode = this.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (checkCode == null)
            {
                return this.Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }

            // The input is lowercased and salted with PasswordKey exactly as the stored hash was
            // built, so letter case does not matter: "AbC" and "abc" both match.
            if ((code.ToLower() + WebConfig.PasswordKey).ToMD5() != checkCode.Value)
            {
                return this.Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }

            #endregion

            // Removing the cookie from the response and adding an empty one dated yesterday makes
            // the browser delete it. This happens once the captcha passes, whether or not the
            // password is right, so every later attempt needs a new code.
            this.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode"); //移除验证码.
            this.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode") { Expires = DateTime.Now.AddDays(-1) });
            
            bool login = false;
            // MinValue from case 0 takes the overload without a time, giving a login for the
            // browser session; any other computed time is passed on as the expiry.
            if (time != DateTime.MaxValue && time != DateTime.MinValue)
            {
                // The username is HTML-encoded here because registration stores names in encoded
                // form.
                login = Membership.Login(username.HtmlEncode(), password, time);
            }
            else
            {
                login = Membership.Login(username.HtmlEncode(), password);
            }

            if (!login)
            {//登陆错误.
                return this.Message("用户登陆错误", "对不起,您输入的用户名或者密码有误,请返回重写输入.", MessageIcon.Error);
            }

            // The greeting reads the name from Membership.User after Login returns, and the
            // message links back to the blog index.
            return this.Message("登陆成功", string.Format("<strong>{0}</strong>,欢迎您再次光临.", Membership.User.name), new RouteValueDictionary(new { blog="index" }), "返回首页", MessageIcon.Message);

        }

        /// <summary>
        /// 退出系统
        /// </summary>
        /// <returns></returns>
        [ActionName("logout")]
        public ActionResult Logout()
        {
            //判断是否从当前页提交的数据。
            if (Fetch.IsGetFromAnotherDomain)
            {
                return this.Message("提交数据非法", "请勿从非法站点提交数据.", MessageIcon.Error);
            }


            // A negative id marks a visitor who is not logged in; instead of logging out, they get
            // a link to the login action.
            if (Membership.User.id < 0)
            {//没有登陆
                return this.Message("请先登陆系统","您无权使用该功能,请先登陆系统.",new RouteValueDictionary(new { user="login" }), "登陆系统", MessageIcon.Error);
            }

            //退出登陆.
            Membership.Logout();
            return this.Message("退出系统","退出登录成功.", new RouteValueDictionary(new {blog="index"}), "单击返回首页", MessageIcon.Message);

        }

        /// <summary>
        /// 编辑用户信息,只允许编辑当前用户的信息.
        /// </summary>
        /// <returns></returns>
        [ActionName("edit")]
        public ActionResult Edit()
        {
            if (Membership.User.id < 0)
            {//没有登录.
                return this.Message("用户未登陆", "对不起,您无法进行该操作,请登陆后再进行.", MessageIcon.Error);
            }

            // LoadFull runs before the user becomes the model, so the edit view receives the user
            // with the full profile loaded.
            Membership.LoadFull();
            this.ViewData.Model = Membership.User;

            this.title = string.Format("修改用户{0}的资料 - {1}", Membership.User.name, Config.Get(Provider).title);
            return this.View("edit");
        }

        /// <summary>
        /// 编辑信息的表单提交页面.
        /// </summary>
        /// <returns></returns>
        public ActionResult EditPost()
        {
            if (Membership.User.id < 0)//没有登录.
            {
                return this.Message("用户未登陆", "对不起,您无法进行该操作,请登陆后再进行.", MessageIcon.Error);
            }

            // Full data is loaded first because the password check and the userinfo fields below
            // read and write this loaded user.
            Membership.LoadFull();

            string oldpassword = this.Request.Form["oldpassword"];
            string password = this.Request.Form["password"];
            string confirmpassword = this.Request.Form["confirmpassword"];
            string nickname = this.Request.Form["nickname"];
            int sex = 0;
            // A missing or non-numeric sex field leaves sex at 0; the value is later cast to
            // Int16.
            int.TryParse(this.Request.Form["sex"], out sex);
            string email = this.Request.Form["email"];
            string face = this.Request.Form["face"];
            string signature = this.Request.Form["signature"];

            //检查密码输入.
            if (Membership.User.password != oldpassword.ToMD5())
            {
                // Reached when the MD5 of the old password differs from the stored hash. The old
                // password is needed for every save, even one that changes only profile fields.
                return this.Message("您输入的密码有误.", "对不起,您输入的原密码有误.", MessageIcon.Error);
            }
            if (password != confirmpassword)
            {
                return this.Message("新密码输入错误", "对不起,您两次输入的新密码有误", MessageIcon.Error);
            }
            // When both new password fields are empty, the stored hash is kept, so the same form
            // can save the profile without changing the password.
            if (!string.IsNullOrEmpty(password))
            {
                Membership.User.password = password.ToMD5();
            }

            // Face, mail and nickname are always HTML-encoded before storage.
            Membership.User.userinfo.face      = face.HtmlEncode();
            Membership.User.userinfo.mail      = email.HtmlEncode();
            Membership.User.userinfo.nickname  = nickname.HtmlEncode();
            Membership.User.userinfo.sex       = (Int16)sex;

            // Only users whose authority allows posting HTML keep the signature as typed; everyone
            // else gets it encoded.
            if ((Membership.Authority as Authority).PostHtml)
            {
                Membership.User.userinfo.signature = signature;
            }
            else
            {
                Membership.User.userinfo.signature = signature.HtmlEncode();
            }

            // The database update comes first, then Membership.Write is called on the same changed
            // user object.
            BlogUser.Update(this.Provider, Membership.User);
            Membership.Write();

            return this.Message("修改用户信息成功.", "恭喜,您修改用户信息成功",MessageIcon.Message);

        }

        /// <summary>
        /// 查看某个用户的资料.
        /// </summary>
        /// <param name="name">查看该用户名对应的资料.</param>
        [ActionName("view")]
        public ActionResult ViewUser(string name)
        {
            if (string.IsNullOrEmpty(name))
            {//用户名为空的情况.
                return this.Message("空用户名", "请先指定查看的用户名", MessageIcon.Error);
            }

            // The name is passed to BlogUser.Get as given, and a null result means no such user.
            lb_user luser = BlogUser.Get(Provider, name);

            if (luser == null)
            {//用户不存在.
                return this.Message("不存在该用户", "对不起,不存在该用户或者该用户的数据已经被删除", MessageIcon.Error);
            }

            this.ViewData.Model = luser;
            this.title = string.Format("查看用户{0}的资料 - {1}", luser.name, Config.Get(Provider).title);
            return this.View("view");
        }

        /// <summary>
        /// 注册用户.
        /// </summary>
        /// <param name="step">当前步骤.默认1</param>
        /// <returns></returns>
        public ActionResult Reg(int? step)
        {

            // Registration is closed when isreg is false in the provider's configuration. RegPost
            // repeats this check, so a direct post is refused too.
            if (!Config.Get(this.Provider).isreg)
            {//如果管理员禁止注册.
                return this.Message("您无权进行该操作", "对不起,本站暂不提供用户注册.", MessageIcon.Error);
            }

            // A missing step counts as 1; step 2 shows the reg view, and every other value shows
            // reginfo.
            switch(step??1)
            {
                case 2:
                    return this.View("reg");
                case 1:
                default:
                    return this.View("reginfo");
                   
            }

        }

        /// <summary>
        /// 注册用户表单提交.
        /// </summary>
        /// <returns></returns>
        public ActionResult RegPost()
        {
            if (!Config.Get(this.Provider).isreg)
            {//如果管理员禁止注册.
                return this.Message("您无权进行该操作", "对不起,本站暂不提供用户注册.", MessageIcon.Error);
            }

            string username = this.Request.Form["username"];
            string password = this.Request.Form["password"];
            string password2 = this.Request.Form["password2"];
            string chekcode = this.Request.Form["code"];
            string mail     = this.Request.Form["mail"];
            string nickname = this.Request.Form["nickname"];
            int sex = 0;
            int.TryParse(this.Request.Form["sex"], out sex);

            // Missing fields become empty strings and are trimmed, all but the captcha. The length
            // checks below therefore count trimmed characters: "  ab  " becomes "ab" and meets the
            // 2-to-24 rule.
            username = username == null ? string.Empty : username.Trim();
            password = password == null ? string.Empty : password.Trim();
            password2 = password2 == null ? string.Empty : password2.Trim();
            mail     = mail == null ? string.Empty : mail.Trim();
            nickname = nickname == null ? string.Empty : nickname.Trim();

            //如果长度小于2或者大于24个.
            if (username.Length < 2 || username.Length > 24)
            {
                return this.Message("提交信息有误", "用户名由2到24个字符组成.", MessageIcon.Error);
            }

            //两次提交的密码比较.
            if (password != password2)
            {
                return this.Message("提交信息有误", "两次提交的密码不相同.", MessageIcon.Error);
            }

            // Rejects trimmed passwords shorter than 6 or longer than 16 characters, checked after
            // the two entries are found equal.
            if (password.Length < 6 | password.Length > 16)
            {
                return this.Message("提交信息有误", "密码必须是6到16个字符，建议使用英文和符号混合.", MessageIcon.Error);
            }


            //判断验证码是否空.
            if (string.IsNullOrEmpty(chekcode))
            {
                return this.Message("提交信息有误", "验证码不能为空", MessageIcon.Error);
            }

            // An empty address and one that fails IsMail get the same message.
            if (string.IsNullOrEmpty(mail) ||!mail.IsMail())
            {
                return this.Message("提交信息有误", "邮件格式错误", MessageIcon.Error);
                
            }

            #region 验证验证码

            // This is the same captcha check as in CheckLogin, with the same cookie name, salt and
            // hashing.
            HttpCookie checkCode = this.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (checkCode == null)
            {
                return this.Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }

            if ((chekcode.ToLower() + WebConfig.PasswordKey).ToMD5() != checkCode.Value)
            {
                return this.Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }

            #endregion

            // The captcha is cleared before the name checks, so a taken or banned name still needs
            // a new code for the next attempt.
            this.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode"); //移除验证码.
            this.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode") { Expires = DateTime.Now.AddDays(-1) });

            //判断是否该用户是否存在.
            lb_user luser = BeldeRia.Core.Service.BlogUser.Get(this.Provider, username.HtmlEncode());
            // The lookup uses the encoded name because names are stored encoded, and any match
            // means the name is taken.
            if (luser != null)
            {//存在同名.
                return this.Message("该用户名不能注册", "对不起,该用户名已经被占用,请更换用户名后再次注册.", MessageIcon.Error);
            }

            //判断是否是不允许注册的用户.
            if (Config.Get(this.Provider).baduser.Split('|').Count<string>(u => u.Trim() == username || u.Trim() == username.HtmlEncode()) > 0)
            {
                // Baduser is a '|'-separated list. A name is refused when any trimmed entry equals
                // it either raw or HTML-encoded.
                return this.Message("该用户名不能注册", "对不起,该用户名不允许注册.", MessageIcon.Error);
            }

            // The new user's name is stored encoded and the password as the MD5 of the trimmed
            // input. Mail and nickname are stored as trimmed, and regip and regtime record this
            // request.
            luser = new lb_user();
            luser.name = username.HtmlEncode();
            luser.password = password.ToMD5();
            luser.postnum = 0;
            luser.typeid = 2;
            luser.userinfo = new lb_userinfo();
            luser.userinfo.mail = mail;
            luser.userinfo.nickname = nickname;
            luser.userinfo.regip = Fetch.UserIp;
            luser.userinfo.regtime = DateTime.Now;
            luser.userinfo.sex = (Int16)sex;

            BeldeRia.Core.Service.BlogUser.Insert(this.Provider, luser);

            // The new user is logged in with the stored encoded name and the plain password, the
            // same pairing CheckLogin passes. The overload without a time is used here.
            Membership.Login(luser.name, password);

            // The success message echoes the encoded username and links back to the blog index.
            return this.Message("用户注册成功", string.Format("恭喜{0},您已经注册成功并登陆,请返回首页查看.",username.HtmlEncode()), 
                    new { blog="index" }, "返回首页", MessageIcon.Message);

        }
    }
}
