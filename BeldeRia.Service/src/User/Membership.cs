/*
 * Keeps track of who is signed in for the current request. UserMembership holds a user entity,
 * that user's permission set and the raw cookie text. It moves a trimmed copy of the user between
 * an encrypted cookie and the database. Login checks the name and the MD5 digest of the password,
 * stamps the last-login time and IP, saves the record and writes the cookie. On a later request,
 * Read decrypts that cookie, or falls back to a default user and group, and then fills Authority
 * from the group's competence string. AdminMembership runs the same flow under its own cookie name
 * and an extra admin key, so front-end and back-office sessions stay apart.
 */
using System;
using BeldeRia.Entity;
using System.Web;
using BeldeRia.Utility;
using BeldeRia.Service;
using BeldeRia.Data;

namespace BeldeRia.Service.User {
    /// <summary>
    /// 前台用户会员
    /// </summary>
    public class UserMembership : IMembership, IDisposable {

        /// <summary>
        /// Shared cookie name for front-end sessions, made from the configured WebConfig.PrefixKey
        /// plus a fixed suffix. The field is public static and not readonly, so assigning to it
        /// changes the name for every UserMembership instance.
        /// </summary>
        public static string cookieName = WebConfig.PrefixKey + "BeldeRiaUserCookie";

        /// <summary>
        /// Cookie名称
        /// </summary>
        protected virtual string CookieName {
            // Read and Write go through this property rather than the field. That is how
            // AdminMembership switches to its own cookie without repeating the Read and Write
            // logic.
            get {
                return cookieName;
            }
        }


        /// <summary>
        /// Database handle used by every lookup and update below. The parameterless constructor
        /// leaves it null, so it must be set before Read, Login, LoadFull, Logout or CheckUser.
        /// </summary>
        public IDbProvider Provider { get; set; }

        #region IMembership 成员

        /// <summary>
        /// 用户实体
        /// </summary>
        public lb_user User { get; protected set; }

        /// <summary>
        /// 权限实体
        /// </summary>
        public IAuthority Authority { get; protected set; }

        /// <summary>
        /// 表示Cookie中数据的字符串
        /// </summary>
        public string CookieString { get; protected set; }

        #endregion

        #region 构造

        /// <summary>
        /// Starts with an empty user, an Authority holding its constructor defaults (commenting
        /// allowed, upload size 1024, comment length 500) and no cookie text, so the object can be
        /// used before anything is read.
        /// </summary>
        public UserMembership() {
            this.Provider = null;
            this.User = new lb_user();
            this.Authority = new User.Authority();
            this.CookieString = string.Empty;
        }

        /// <summary>
        /// Runs the parameterless constructor first, then replaces the empty user with the
        /// provider's default user. Authority and the cookie text are set to the same values again.
        /// </summary>
        public UserMembership(IDbProvider provider)
            : this() {
            this.Provider = provider;

            this.User = BlogUser.Default(Provider);
            this.Authority = new User.Authority();
            this.CookieString = string.Empty;
        }

        #endregion

        #region 会员方法

        /// <summary>
        /// 读取用户信息
        /// </summary>
        public virtual void Read() {
            // A missing cookie means nobody is signed in, so the default user and the default
            // group (id 1) are used.
            HttpCookie cookie = System.Web.HttpContext.Current.Request.Cookies.Get(CookieName);

            if (cookie == null) {
                User = BlogUser.Default(this.Provider);
                User.usertype = UserType.GetDefault(this.Provider);
            } else {
                // The cookie value is kept exactly as it arrived, still encrypted, before it is
                // decoded into a user.
                this.CookieString = cookie.Value;

                //读取用户缓存信息
                User = SecurityCookie.DecryptFromBase64(cookie.Value);
                // The cookie carries only the group id, so the group and its competence string are
                // looked up in the cached UserType list. An id that is not in the list stops the
                // request with an exception.
                User.usertype = UserType.Get(Provider, User.typeid);
                if (User.usertype == null) {
                    throw new Exception("无法获取用户的权限信息.");
                }
            }
            //转换为权限实体
            try {
                // Fill assigns only the properties named in the competence string. Any permission
                // left out keeps its current value, which for a fresh instance is the Authority
                // constructor default. A malformed name=value pair or an unknown name comes out as
                // the wrapping exception below.
                Authority.Fill(this.User.usertype.competence);
            } catch (Exception exc) {
                throw new Exception("无法将数据库中的权限数据转换为数据实体", exc);
            }

        }

        /// <summary>
        /// 加载用户全部数据
        /// </summary>
        public void LoadFull() {
            // Replaces the light copy taken from the cookie with the full database record for the
            // same id, so Read or Login must run first to supply the id.
            User = BlogUser.Get(Provider, User.id);
        }

        /// <summary>
        /// 写入用户信息
        /// </summary>
        /// <param name="expressTime"></param>
        public virtual void Write(DateTime expressTime) {
            // Only id, name, post count and group id go into the cookie, and the password is
            // blanked, so a user rebuilt by Read never carries it.
            HttpCookie userCookie = new HttpCookie(CookieName);
            lb_user user = new lb_user();
            user.id = this.User.id;
            user.name = this.User.name;
            user.password = string.Empty;
            user.postnum = this.User.postnum;
            user.typeid = this.User.typeid;

            userCookie.Value = SecurityCookie.EncryptToBase64(user);
            // DateTime.MinValue and DateTime.MaxValue both mean no expiry, which leaves a
            // browser-session cookie. Any other value becomes the expiry date.
            if (expressTime != DateTime.MaxValue && expressTime != DateTime.MinValue) {
                userCookie.Expires = expressTime;
            }

            HttpContext.Current.Response.Cookies.Add(userCookie);

        }

        /// <summary>
        /// Shortcut for a session cookie, because MinValue skips the expiry.
        /// </summary>
        public virtual void Write() {
            Write(DateTime.MinValue);
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="loginTime">登录Cookie保持的时间</param>
        /// <returns></returns>
        public bool Login(string username, string password, DateTime loginTime) {

            // An unknown user name returns false without touching the cookie.
            lb_user user = BlogUser.Get(Provider, username);
            if (user == null) {
                return false;
            }

            // The stored password is compared with the MD5 digest of the submitted text, so the
            // database holds digests rather than the typed passwords.
            if (user.password == password.ToMD5()) {
                this.User = user;
                // The profile record must be loaded with the user, because the last-login fields
                // live there. A user without it throws instead of returning false.
                if (User.userinfo == null) {
                    throw new ArgumentNullException("User.userinfo");

                }
                this.User.userinfo.lastlogintime = DateTime.Now;
                this.User.userinfo.lastloginip = Fetch.UserIp;

                // The new login time and IP are saved before the group is attached and the cookie
                // is written.
                BlogUser.Update(Provider, this.User);

                this.User.usertype = UserType.Get(Provider, user.typeid);
                // loginTime becomes the cookie expiry, with MinValue and MaxValue treated as in
                // Write.
                this.Write(loginTime);

                return true;
            }
            return false;
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public bool Login(string username, string password) {
            // MinValue passes through to Write and gives a session cookie.
            return this.Login(username, password, DateTime.MinValue);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Logout() {
            // Overwrites the cookie with the default user's fields rather than expiring it.
            // Authority keeps whatever was last filled until Read runs again.
            User = BlogUser.Default(Provider);

            //删除Cookie
            Write();
        }

        /// <summary>
        /// 检查是否存在此用户名
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool CheckUser(string username) {
            // The name goes through Text.SqlEncode before the lookup, and true means a matching
            // record was found.
            lb_user user = BlogUser.Get(Provider, Text.SqlEncode(username));
            if (user == null) {
                return false;
            }
            return true;
        }

        #endregion

        #region IDisposable 成员

        public void Dispose() {
            // Nothing held here needs releasing, so Dispose only suppresses finalization.
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// 后台用户会员
    /// </summary>
    public class AdminMembership : UserMembership {

        /// <summary>
        /// A separate cookie name keeps the back-office session apart from the front-end cookie on
        /// the same site.
        /// </summary>
        private static string adminCookieName = WebConfig.PrefixKey + "BeldeRiaAdminCookie";
        protected override string CookieName {
            get {
                return adminCookieName;
            }
        }

        public override void Write(DateTime expressTime) {
            HttpCookie userCookie = new HttpCookie(CookieName);
            lb_user user = new lb_user();
            user.id = this.User.id;
            user.name = this.User.name;
            user.password = string.Empty;
            user.postnum = this.User.postnum;
            user.typeid = this.User.typeid;

            // Admin cookies are encrypted with WebConfig.AdminPasswordKey, and the Read override
            // below decrypts with the same key, so the two must stay in step.
            userCookie.Value = SecurityCookie.EncryptToBase64(user, WebConfig.AdminPasswordKey);
            if (expressTime != DateTime.MaxValue && expressTime != DateTime.MinValue) {
                userCookie.Expires = expressTime;
            }

            HttpContext.Current.Response.Cookies.Add(userCookie);

        }

        public override void Write() {
            // MaxValue, like MinValue, skips the expiry, so this also yields a session cookie.
            Write(DateTime.MaxValue);
        }

        public override void Read() {
            // Same steps as UserMembership.Read, but with the admin cookie name and the admin key.
            HttpCookie cookie = System.Web.HttpContext.Current.Request.Cookies.Get(CookieName);
            if (cookie == null) {
                User = BlogUser.Default(this.Provider);
                User.usertype = UserType.GetDefault(this.Provider);
            } else {
                this.CookieString = cookie.Value;

                //读取用户缓存信息
                User = SecurityCookie.DecryptFromBase64(cookie.Value, WebConfig.AdminPasswordKey);
                User.usertype = UserType.Get(Provider, User.typeid);
                if (User.usertype == null) {
                    throw new Exception("无法获取用户的权限信息.");
                }
            }
            //转换为权限实体
            try {
                Authority.Fill(this.User.usertype.competence);
            } catch (Exception exc) {
                throw new Exception("无法将数据库中的权限数据转换为数据实体", exc);
            }

        }

    }
}
