/*
 * Tracks the current visitor across requests through an encrypted cookie. Read decodes the cookie
 * into User, or builds the default guest when there is none, then loads the user type by typeid
 * and fills Authority from its competence string. Login compares the password hash, records login
 * time and IP, and writes a new cookie; Logout swaps in the default user and rewrites the cookie.
 * Provider must be set before Read, Login, Logout, LoadFull or CheckUser, since each passes it to
 * data calls.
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
    /// 用户会员登入
    /// </summary>
    public class UserMembership : IMembership, IDisposable
    {
        private IDbProvider _provider = null;

        /// <summary>
        /// A public static field that any code can reassign; subclasses change the cookie name
        /// through the CookieName override instead.
        /// </summary>
        public static string cookieName = WebConfig.PrefixKey + "BeldeRiaUserCookie";//Cookie
        protected virtual string CookieName { get { return cookieName; } }

        /// <summary>
        /// 数据提供者实体
        /// </summary>
        public IDbProvider Provider { get { return _provider; } set { _provider = value; } }

        /// <summary>
        /// 用户实体
        /// </summary>
        public lb_user User { get; protected set; }

        /// <summary>
        /// 用户权限实体
        /// </summary>
        public IAuthority Authority { get; protected set; }

        /// <summary>
        /// 加密后的cookie字符串
        /// </summary>
        public string CookieString { get; protected set; }
        /// <summary>
        /// Leaves Provider null and User as an empty lb_user, so Provider must be assigned before
        /// any method that reaches the database.
        /// </summary>
        public UserMembership()
        {
            Provider = null;
            User = new lb_user();
            Authority = new Authority();
            CookieString = string.Empty;
        }
        /// <summary>
        /// this() runs first, and its Provider, User and Authority values are then replaced; User
        /// starts as the default guest loaded through the provider.
        /// </summary>
        public UserMembership(IDbProvider provider)
            : this()
        {
            Provider = provider;
            User = BlogUser.Default(Provider);
            Authority = new Authority();
            CookieString = string.Empty;
        }

        /// <summary>
        /// 读取Cookie
        /// </summary>
        public virtual void Read()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies.Get(CookieName);
            //如果游客则创建默认实体
            if (cookie == null)
            {
                User = BlogUser.Default(Provider);
                User.usertype = UserType.GetDefault(Provider);
            }
            else
            {
                CookieString = cookie.Value;
                // Uses the keyless overload, matching Write in this class; AdminMembership pairs
                // its own Read and Write with the admin key.
                User = SecurityCookie.DecryptFromBase64(cookie.Value);
                User.usertype = UserType.Get(Provider, User.typeid);
                // The cookie holds only typeid, so if that type no longer exists in the database,
                // Read fails here.
                if (User.usertype == null)
                    throw new Exception("无法获取用户的权限信息.");
            }
            try
            {
                // Any failure inside Fill is wrapped, so callers get one message with the cause
                // kept as InnerException.
                Authority.Fill(User.usertype.competence);
            }
            catch (Exception exc)
            {
                throw new Exception("无法将数据库中的权限数据转换为数据实体",exc);
            }
            
        }

        /// <summary>
        /// 载入完整的User实体
        /// </summary>
        public void LoadFull()
        {
            // Replaces the cookie-built user, which has an empty password and only a few fields
            // set, with the full database record for the same id.
            User = BlogUser.Get(Provider, User.id);
        }

        /// <summary>
        /// 写Cookie
        /// </summary>
        public virtual void Write(DateTime expressTime)
        {
            HttpCookie cookie = new HttpCookie(CookieName);
            
            lb_user user = new lb_user();
            user.id = User.id;
            user.name = User.name;
            user.password = string.Empty;
            user.postnum = User.postnum;
            user.typeid = User.typeid;
            cookie.Value = SecurityCookie.EncryptToBase64(user);
            // Write() passes MinValue, so a plain Write and Logout both produce a session cookie
            // with no Expires.
            if (expressTime != DateTime.MaxValue && expressTime != DateTime.MinValue)
            {
                cookie.Expires = expressTime;
            }
            HttpContext.Current.Response.Cookies.Add(cookie);
        }
        public virtual void Write()
        {
            Write(DateTime.MinValue);
        }

        /// <summary>
        /// 登陆系统
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public bool Login(string username,string password,DateTime loginTime)
        {
            lb_user user = BlogUser.Get(Provider, username);
            if (user == null) return false;
            // The stored password is compared with the Text.ToMD5 hash of the input. An unknown
            // name and a wrong password both return false, so callers cannot tell them apart.
            if (user.password == Text.ToMD5(password))
            {
                User = user;
                //登陆成功后强制将User信息从数据库中读取以便记入以防强制登入得到的用户空数据
                if (User.userinfo == null) { throw new ArgumentNullException("User.userinfo"); }
                User.userinfo.lastlogintime = DateTime.Now;
                User.userinfo.lastloginip = Fetch.UserIp;
                BlogUser.Update(Provider, User);
                // usertype is set after the database update and before the cookie write; the
                // cookie itself keeps only typeid.
                User.usertype = UserType.Get(Provider, user.typeid);
                // loginTime becomes the cookie expiry; the two-argument Login passes MinValue,
                // which gives a session cookie.
                Write(loginTime);
                return true;
            }
            return false;
        }
        public bool Login(string username, string password)
        {
            return Login(username, password, DateTime.MinValue);
        }

        /// <summary>
        /// 登出系统
        /// </summary>
        public void Logout()
        {
            // The cookie is overwritten with the default user's id, name and typeid rather than
            // removed, so later Reads see a guest.
            User = BlogUser.Default(Provider);
            Write();
        }

        /// <summary>
        /// 查询用户
        /// </summary>
        public bool CheckUser(string username)
        {
            // The name goes through Text.SqlEncode before the lookup here, while Login passes it
            // as given.
            lb_user user = BlogUser.Get(Provider, Text.SqlEncode(username));
            if (user == null) return false;
            return true;
        }

        public void Dispose()
        {
            // No resources are released; Dispose only suppresses finalization for this object.
            GC.SuppressFinalize(this);
        }
    }
}
