/*
 * Base for WCF service implementations that uses the same lazy provider and membership pattern as
 * the MVC base controller, with explicit IDisposable cleanup. Config and State are fetched through
 * the provider each time they are read. The token helpers convert between lb_user and a Base64
 * string using SecurityCookie, and turn any failure into false/null or an empty string instead of
 * throwing. The GetAuthority overloads chain token to user, user to user type, and user type to
 * Authority. Whenever a token cannot be decrypted or the permissions cannot be filled, they fall
 * back to the default user type.
 */
using System;
using System.IO;
using System.IdentityModel;

using log4net;
using log4net.Config;
using ILog = log4net.ILog;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.User;
using BeldeRia.Core.Service;

namespace BeldeRia.Core.WcfService
{
    /// <summary>
    /// 所有WCF服务代码的基类.
    /// </summary>
    public abstract class BaseService : IDisposable
    {
        /// <summary>
        /// Null until first use; Dispose checks for null so an unused provider is never created
        /// just to be released.
        /// </summary>
        IDbProvider provider;
        IMembership membership;

        /// <summary>
        /// 系统日志接口.
        /// </summary>
        protected readonly ILog Logger = LogManager.GetLogger(typeof(BaseService));

        /// <summary>
        /// 初始化 <see cref="BaseService"/> 类的新实例.
        /// </summary>
        public BaseService()
        {
            // Runs in every instance constructor, so each new service instance repeats the log4net
            // configuration and file watch.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));//启用log4net实时读取配置文件.
        }

        /// <summary>
        /// 获取数据操作接口实例.
        /// </summary>
        protected IDbProvider Provider
        {
            get
            {
                if (this.provider == null)
                {
                    this.provider = ProviderManager.Factory.CreateDbProvider();
                    // Opened on creation so later calls can query straight away; the same open
                    // provider is reused for the life of the instance.
                    this.provider.Open();
                }
                return this.provider;
            }
        }

        /// <summary>
        /// 获取用户登录信息.
        /// </summary>
        /// <value>The membership.</value>
        public virtual IMembership Membership
        {
            get
            {
                if (this.membership == null)
                {
                    // Reading Provider here may open the connection, so membership loading and
                    // later data calls share one provider.
                    this.membership = new UserMembership(this.Provider);
                    this.membership.Read();
                }
                return this.membership;
            }
        }

        /// <summary>
        /// 获取基础配置信息.
        /// </summary>
        /// <value>The config.</value>
        public virtual lb_config Config
        {
            get
            {
                // Nothing is cached in this class; every read of Config calls Config.Get with the
                // current provider.
                return BeldeRia.Core.Service.Config.Get(this.Provider);
            }
        }

        /// <summary>
        /// 获取统计信息.
        /// </summary>
        /// <value>The state.</value>
        public virtual lb_state State
        {
            get
            {
                // Like Config, every read goes back to State.Get with the current provider.
                return BeldeRia.Core.Service.State.Get(this.Provider);
            }
        }

        #region 辅助方法

        /// <summary>
        /// 尝试解析用户通行证.
        /// </summary>
        /// <param name="token">用户通行证.</param>
        /// <param name="user">解析出来的用户实体.</param>
        /// <returns>true,成功解析;false,解析失败.</returns>
        protected bool TryDecryptUserToken(string token, out lb_user user)
        {
            bool flage = true;
            try
            {
                // The out parameter must be assigned on both paths, which is why the catch sets it
                // to null.
                user = SecurityCookie.DecryptFromBase64(token);
            }
            catch
            {
                user = null;
                // Any exception during decryption ends as false with a null user, so callers
                // branch on the result instead of catching.
                flage = false;
            }
            return flage;
        }

        /// <summary>
        /// 加密用户和权限信息为用户通行证.
        /// </summary>
        /// <param name="user">用户实体.</param>
        /// <returns>用户通行字段.</returns>
        protected string EncryptUserToken(lb_user user)
        {
            try
            {
                return SecurityCookie.EncryptToBase64(user);
            }
            catch
            {
                // Any failure yields an empty string, so callers must check for it instead of
                // expecting an exception.
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得对象的权限对象.
        /// </summary>
        /// <param name="user">用户对象.</param>
        /// <returns>返回权限对象;或默认权限组.</returns>
        protected Authority GetAuthority(lb_user user)
        {
            lb_usertype type;
            // Uses the already loaded usertype when present; otherwise it looks the type up by
            // typeid through the provider.
            if (user.usertype == null)
                type = UserType.Get(this.Provider, user.typeid);
            else
                type = user.usertype;
            return GetAuthority(type);
        }

        /// <summary>
        /// 取得用户通行证的权限对象.
        /// </summary>
        /// <param name="token">用户通行证.</param>
        /// <returns>返回权限对象;或默认权限组.</returns>
        protected Authority GetAuthority(string token)
        {
            lb_user user = null;
            // For example, a malformed token makes TryDecryptUserToken return false, and the
            // default user type's permissions are returned.
            if (TryDecryptUserToken(token, out user))
                return GetAuthority(user);
            return GetAuthority(UserType.GetDefault(this.Provider));            
        }

        /// <summary>
        /// 取得用户组的权限对象.
        /// </summary>
        /// <param name="type">用户组对象.</param>
        /// <returns>返回权限对象;或默认权限组.</returns>
        protected Authority GetAuthority(lb_usertype type)
        {
            // Filled from the user type's competence. If type is null or Fill throws, the catch
            // refills from the default user type, so an Authority is always returned unless that
            // fallback also fails.
            Authority authority = new Authority();
            try
            {
                authority.Fill(type.competence);
            }
           catch
            {
                authority.Fill(UserType.GetDefault(this.Provider).competence);
            }
            return authority;
        }

        #endregion 辅助方法

        #region IDispose members

        /// <summary>
        /// 执行与释放或重置非托管资源相关的应用程序定义的任务。
        /// </summary>
        public void Dispose()
        {
            // Releases only the provider, and only when it was created.
            if (this.provider != null)
                this.provider.Dispose();
        }

        #endregion

    }
}
