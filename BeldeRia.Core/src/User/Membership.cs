/*
 * Keeps the signed-in user of the current web request in an encrypted cookie and loads that user's
 * permissions from their user type. Read decrypts the cookie into User, looks up the user type,
 * falling back to the default type, and fills Authority from the type's competence code. Login
 * checks a name and password against the database and then calls Write, which encrypts a cut-down
 * user record into the cookie. Both rely on HttpContext.Current, so they only work inside a
 * request, and Provider must be set before any call that reaches the database. AdminMembership
 * repeats the same flow under a separate cookie name and encryption key.
 */
using System;
using System.Collections.Generic;
using System.Web;
using BeldeRia.Core.Service;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.User
{
    public class UserMembership : IMembership,IDisposable
    {
        public IDbProvider Provider
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as the default user and is replaced by Read, Login, LoadFull or Logout.
        /// </summary>
        public lb_user User
        {
            get;
            protected set;
        }

        /// <summary>
        /// Filled only by Read; Login and Logout do not refill it, so it reflects the user type
        /// seen at the last Read.
        /// </summary>
        public IAuthority Authority
        {
            get;
            protected set;
        }

        /// <summary>
        /// Raw cookie value from the last Read that found the cookie, set even when decrypting it
        /// later fails; empty otherwise.
        /// </summary>
        public string CookieString
        {
            get;
            protected set;
        }

        #region -- Constructor --

        public UserMembership()
        {
            Provider = null;
            User = new lb_user();
            Authority = new Authority();
            CookieString = string.Empty;
        }

        /// <summary>
        /// The chained parameterless constructor runs first, then its placeholder user is replaced
        /// by the database default for this provider.
        /// </summary>
        public UserMembership(IDbProvider provider)
            : this()
        {
            Provider = provider;
            User = BlogUser.Default(Provider);
            Authority = new Authority();
            CookieString = string.Empty;
        }

        #endregion

        #region -- IMembership 成员 --

        /// <summary>
        /// Public, static and mutable, so changing it renames the cookie for every UserMembership;
        /// AdminMembership uses its own name through the CookieName override.
        /// </summary>
        public static string cookieName = WebConfig.PrefixKey + "BeldeRiaUserCookie";
        protected virtual string CookieName
        {
            get
            {
                return cookieName;
            }
        }

        public virtual void Read()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies.Get(CookieName);
            if (cookie == null)
            {
                User = BlogUser.Default(Provider);
                // A request without the cookie gets the default user and the default user type.
                User.usertype = UserType.GetDefault(Provider);
            }
            else
            {
                CookieString = cookie.Value;
                try
                {
                    User = SecurityCookie.DecryptFromBase64(cookie.Value);
                    // The cookie holds only typeid, so the type and its permissions are loaded
                    // from the database on every Read; an unknown typeid falls back to the default
                    // type.
                    User.usertype = UserType.Get(Provider, User.typeid);
                    if (User.usertype == null)
                    {
                        User.usertype = UserType.GetDefault(Provider);
                    }
                }
                catch
                {
                    // Any failure to decrypt or look up discards the cookie and treats the request
                    // as the default user.
                    Log.Write(Provider, "Cookie读取错误,系统已自动删除该Cookie.");
                    User = BlogUser.Default(Provider);
                    User.usertype = UserType.GetDefault(Provider);
                    RemoveCookie();
                }
            }

            try
            {
                // Fill adds to the Authority built in the constructor; if it throws part-way,
                // properties set before the failing pair keep their new values while the cookie is
                // removed.
                Authority.Fill(User.usertype.competence);
            }
            catch (Exception ex)
            {
                RemoveCookie();
                Log.Write(Provider, "权限数据转换错误,系统已删除该Cookie,具体错误信息请参考:" + ex.Message);
            }
        }

        public void LoadFull()
        {
            // Replaces the cut-down record from the cookie with the full database row for the same
            // id.
            User = Service.BlogUser.Get(Provider,User.id);
        }

        public virtual void Write(DateTime expressTime)
        {
            HttpCookie cookie = new HttpCookie(CookieName);
            // Only id, name, postnum and typeid go into the cookie; the password is blanked so no
            // hash is stored on the client.
            lb_user user = new lb_user();
            user.id = User.id;
            user.name = User.name;
            user.password = string.Empty;
            user.postnum = User.postnum;
            user.typeid = User.typeid;
            cookie.Value = SecurityCookie.EncryptToBase64(user);
            // DateTime.MinValue and MaxValue both leave Expires unset, which gives a session
            // cookie.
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

        public bool Login(string username, string password, DateTime loginTime)
        {
            var user = BlogUser.Get(Provider, Text.SqlEncode(username));
            if (user == null)
            {
                return false;
            }
            // Stored passwords must be the lowercase MD5 hex that Text.ToMD5 returns, or no
            // password will match.
            if (user.password == Text.ToMD5(password))
            {
                User = user;
                if (User.userinfo == null)
                {
                    // A user row without userinfo ends the login with an exception rather than a
                    // false result.
                    throw new ArgumentNullException("User.userinfo");
                }
                User.userinfo.lastlogintime = DateTime.Now;
                User.userinfo.lastloginip = Fetch.UserIp;
                BlogUser.Update(Provider, User);
                User.usertype = UserType.Get(Provider, user.typeid);
                // loginTime becomes the cookie expiry; the overload without it passes MinValue for
                // a session cookie.
                Write(loginTime);
                return true;
            }
            return false;
        }

        public bool Login(string username, string password)
        {
            return Login(username, password, DateTime.MinValue);
        }

        public void Logout()
        {
            User = BlogUser.Default(Provider);
            // Overwrites the cookie with the default user rather than deleting it.
            Write();
        }

        public bool CheckUser(string username)
        {
            var user = BlogUser.Get(Provider, Text.SqlEncode(username));
            if (user == null)
            {
                return false;
            }
            return true;
        }

        #endregion

        protected void RemoveCookie()
        {
            var cookie = HttpContext.Current.Request.Cookies[CookieName];
            if (cookie != null)
            {
                // A past expiry makes the browser drop the cookie; removing the name first keeps a
                // single entry for it in the response. Nothing is sent when the request did not
                // carry the cookie.
                cookie.Expires = DateTime.Now.AddYears(-10);
                HttpContext.Current.Response.Cookies.Remove(CookieName);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }

        #region IDisposable 成员

        public void Dispose()
        {
            // Only suppresses finalization; Provider is not touched here.
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public class AdminMembership : UserMembership
    {
        /// <summary>
        /// A separate cookie name lets an admin session and a user session exist side by side.
        /// </summary>
        static string adminCookieName = WebConfig.PrefixKey+ "BeldeRiaAdminCookie";
        protected override string CookieName
        {
            get
            {
                return adminCookieName;
            }
        }

        public override void Write(DateTime expressTime)
        {
            HttpCookie cookie = new HttpCookie(CookieName);
            lb_user user = new lb_user();
            user.id = User.id;
            user.name = User.name;
            user.password = string.Empty;
            user.postnum = User.postnum;
            user.typeid = User.typeid;
            // Same payload as the base Write but encrypted with WebConfig.AdminPasswordKey; Read
            // below decrypts with the same key.
            cookie.Value = SecurityCookie.EncryptToBase64(user, WebConfig.AdminPasswordKey);
            if (expressTime != DateTime.MaxValue && expressTime != DateTime.MinValue)
            {
                cookie.Expires = expressTime;
            }
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        public override void Write()
        {
            // MaxValue is skipped by the check in Write(DateTime), so this also writes a session
            // cookie.
            Write(DateTime.MaxValue);
        }

        public override void Read()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies.Get(CookieName);
            if (cookie == null)
            {
                User = BlogUser.Default(Provider);
                User.usertype = UserType.GetDefault(Provider);
            }
            else
            {
                CookieString = cookie.Value;
                try
                {
                    // Must use the same key as this class's Write; any decrypt failure falls into
                    // the catch below.
                    User = SecurityCookie.DecryptFromBase64(cookie.Value, WebConfig.AdminPasswordKey);
                    User.usertype = UserType.Get(Provider, User.typeid);
                    if (User.usertype == null)
                    {
                        User.usertype = UserType.GetDefault(Provider);
                    }
                }
                catch
                {
                    Log.Write(Provider, "Cookie读取错误,系统已自动删除该Cookie.");
                    User = BlogUser.Default(Provider);
                    User.usertype = UserType.GetDefault(Provider);
                    RemoveCookie();
                }
            }

            try
            {
                Authority.Fill(User.usertype.competence);
            }
            catch (Exception ex)
            {
                RemoveCookie();
                Log.Write(Provider, "权限数据转换错误,系统已删除该Cookie,具体错误信息请参考:" + ex.Message);
            }
        }
    }
}
