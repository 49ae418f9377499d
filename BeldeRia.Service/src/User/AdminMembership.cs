/*
 * Admin variant of UserMembership. It overrides CookieName so admin and visitor logins use
 * separate cookies, and encrypts and decrypts the payload with WebConfig.AdminPasswordKey rather
 * than the keyless SecurityCookie overloads. Read falls back to the default guest user when no
 * admin cookie exists. It then fills Authority from the user type's competence string, which
 * ManagerAuthorizeAttribute checks.
 */
using System;

using System.Web;
using System.Web.UI;

using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Utility;

namespace BeldeRia.Service.User
{
    /// <summary>
    /// 管理员会员登入
    /// </summary>
    public class AdminMembership : UserMembership
    {
        private static string adminCookieName = WebConfig.PrefixKey + "BeldeRiaAdminCookie";

        /// <summary>
        /// Inherited code that reads CookieName, such as Logout calling the virtual Write, goes
        /// through this admin name.
        /// </summary>
        protected override string CookieName { get { return adminCookieName; } }

        /// <summary>
        /// Only id, name, postnum and typeid go into the cookie. The password is set to empty, so
        /// the hash is never part of the payload.
        /// </summary>
        public override void Write(DateTime expressTime)
        {
            HttpCookie cookie = new HttpCookie(CookieName);

            lb_user user = new lb_user();
            user.id = User.id;
            user.name = User.name;
            user.password = string.Empty;
            user.postnum = User.postnum;
            user.typeid = User.typeid;
            cookie.Value = SecurityCookie.EncryptToBase64(user, WebConfig.AdminPasswordKey);
            // Both MaxValue and MinValue leave Expires unset, which makes a session cookie that
            // the browser drops when the session ends.
            if (expressTime != DateTime.MaxValue && expressTime != DateTime.MinValue)
            {
                cookie.Expires = expressTime;
            }
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        public override void Write()
        {
            // Passes MaxValue where the base class passes MinValue; both lead to the same session
            // cookie.
            Write(DateTime.MaxValue);
        }

        public override void Read()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies.Get(CookieName);//试图使用adminCookieName获取cookie
            //如果上面代码取不到cookie则可能出现两种情况一种是无权限访问管理系统，另一种是访客试图访问管理系统
            //如果游客则创建默认实体
            if (cookie == null)
            {
                User = BlogUser.Default(Provider);
                User.usertype = UserType.GetDefault(Provider);
            }
            else//用户试图进入后台则出现该分支
            {
                CookieString = cookie.Value;
                User = SecurityCookie.DecryptFromBase64(cookie.Value, WebConfig.AdminPasswordKey);
                // The cookie carries only typeid, so the user type and its competence are loaded
                // from the database on every Read.
                User.usertype = UserType.Get(Provider, User.typeid);//完善用户权限
                if (User.usertype == null)
                    throw new Exception("无法获取用户的权限信息.");
            }
            //根据权限信息通过User实体填充Authority实体，
            //根据Authority对访问管理系统的访问者的访问经行二次验证，管理系统的验证，
            //Authority继续完成对该文件一下的指定逻辑非法工作的检查和控制
            try
            {
                // Fill parses the competence string; the parsed result is what AdminLink and
                // CheckRole in the authorization filter read.
                Authority.Fill(User.usertype.competence);
            }
            catch (Exception exc)
            {
                throw new Exception("无法将数据库中的权限数据转换为数据实体", exc);
            }

        }
    }
}
