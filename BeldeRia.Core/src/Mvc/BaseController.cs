/*
 * Base for all MVC controllers, giving each controller instance a lazily opened data provider, a
 * lazily read user membership and a log4net logger. Provider opens its connection on first access,
 * Membership reads login state through that same provider, and Dispose releases the provider only
 * if it was ever created. A static constructor configures log4net once per AppDomain from the
 * application configuration file, the instance constructor records the start time in ViewData, and
 * OnException logs unhandled action errors before normal handling continues. ClearSystemCache
 * empties the object cache and the service-level caches.
 */
using System;
using System.IO;
using System.Web.Mvc;

using log4net;
using log4net.Config;
using ILog = log4net.ILog;

using BeldeRia.Core.Cache;
using BeldeRia.Core.Data;
using BeldeRia.Core.User;
using BeldeRia.Core.Service;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 基础action类.
    /// </summary>
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// Both fields stay null until their property is first read; they are created on demand
        /// rather than in the constructor.
        /// </summary>
        IDbProvider provider;
        IMembership membership;

        #region Fields
        /// <summary>
        /// 系统日志接口.
        /// </summary>
        protected readonly ILog Logger = LogManager.GetLogger(typeof(BaseController));

        /// <summary>
        /// 获取或设置页面Title.
        /// </summary>
        /// <value>页面Title.</value>
        protected string title
        {
            // A missing "title" entry yields an empty string rather than null.
            get { if (this.ViewData["title"] != null) return this.ViewData["title"].ToString(); return string.Empty; }
            set { this.ViewData["title"] = value; }
        }

        #endregion Fields

        #region Constructors
        /// <summary>
        /// 初始化 <see cref="BaseController"/> 类的新实例.
        /// </summary>
        public BaseController()
            : base()
        {
            // Stored when the controller is constructed, so views rendered for this request can
            // read when processing began.
            ViewData["starttime"] = DateTime.Now;;
        }

        /// <summary>
        /// Runs once before the first controller is created; ConfigureAndWatch also reloads logging
        /// settings whenever the configuration file changes.
        /// </summary>
        static BaseController()
        {
            XmlConfigurator.ConfigureAndWatch(new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));//启用log4net实时读取配置文件.
        }
        #endregion Constructors

        #region Controller members
        /// <summary>
        /// 引发 <see cref="E:System.Web.Mvc.Controller.OnException"/> 事件。
        /// </summary>
        /// <param name="filterContext"><see cref="T:System.Web.Mvc.ExceptionContext"/>.</param>
        protected override void OnException(ExceptionContext filterContext)
        {
            // Logged before calling the base so the error is recorded whatever the base handling
            // does with it.
            Logger.Error("系统出现未处理错误:", filterContext.Exception);
            base.OnException(filterContext);
        }
        #endregion controller members

        /// <summary>
        /// 获取数据操作接口实例.
        /// </summary>
        /// <value>数据操作接口实例</value>
        protected IDbProvider Provider
        {
            get
            {
                if (this.provider == null)
                {
                    this.provider = ProviderManager.Factory.CreateDbProvider();
                    // Opened immediately so every caller gets a ready connection, and later reads
                    // of Provider reuse this same instance.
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
                if (membership == null)
                {
                    // Reading Provider here opens the connection if needed, so membership and data
                    // access share one provider.
                    membership = new UserMembership(this.Provider);
                    membership.Read();
                }
                return membership;
            }
        }

        #region IDispose members
        /// <summary>
        /// 释放由 <see cref="T:System.ComponentModel.Component"/> 使用的所有资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a provider that was actually created gets disposed; a controller that never
            // touched Provider opens and releases nothing.
            if (this.provider != null)
                this.provider.Dispose();
            base.Dispose(disposing);            
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 清除系统中的全部缓存.
        /// </summary>
        protected void ClearSystemCache()
        {
            // Clears the general object cache and then each service's own cached data, so the next
            // request reloads everything from the data store.
            ObjectCache.RemoveAll();
            BeldeRia.Core.Service.Archive.Remove();
            BeldeRia.Core.Service.Category.Remove();
            BeldeRia.Core.Service.Config.Remove();
            BeldeRia.Core.Service.ImageType.Remove();
            BeldeRia.Core.Service.FriendLink.Remove();
            BeldeRia.Core.Service.State.Remove();
            BeldeRia.Core.Service.UserType.Remove();
            CalendarCache.Clear();
            BeldeRia.Core.Service.Blog.Clear();
            // Forces a full garbage collection after the caches have been dropped.
            GC.Collect();
        }
        #endregion 辅助方法
    }

}
