/*
 * Abstract base for MVC controllers. It keeps the page title in ViewData and stamps a start time
 * at construction. It sets up log4net from the application's config file and logs unhandled action
 * exceptions. A database provider is created and opened only when first needed, shared with the
 * membership object, and disposed with the controller.
 */
using System;
using System.Web.Mvc;

using BeldeRia.Data;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 基本控制器
    /// </summary>
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// 页面标题
        /// </summary>
        protected string title
        {
            // A missing title comes back as an empty string rather than null, so views can use it
            // without a null check.
            get
            {
                if (ViewData["title"] != null)
                {
                    return ViewData["title"].ToString();
                }
                return string.Empty;
            }
            set
            {
                ViewData["title"] = value;
            }
        }

        /// <summary>
        /// 日志记录器
        /// </summary>
        protected readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(BaseController));

        /// <summary>
        /// 默认控制器构造
        /// </summary>
        public BaseController()
        {
            //设定全局开始时间
            ViewData["starttime"] = DateTime.Now;
            // Runs on every controller construction. It loads log4net settings from the app
            // domain's configuration file and watches that file for changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
        }

        protected override void OnException(ExceptionContext filterContext)
        {
            // The error is logged before the base handler runs, so it is recorded whatever the
            // base handling then does.
            Logger.Error("系统出现未处理错误:", filterContext.Exception);
            base.OnException(filterContext);
        }

        #region 数据提供
        /// <summary>
        /// 当前数据库操作提供程序
        /// </summary>
        private IDbProvider provider;

        /// <summary>
        /// 获取数据库操作提供程序
        /// </summary>
        protected IDbProvider Provider
        {
            get
            {
                // The provider is created and opened on first access only. Later reads in the same
                // controller instance reuse that one open provider.
                if (provider == null)
                {
                    provider = ProviderManager.Factory.CreateDbProvider();
                    provider.Open();
                }
                return provider;
            }
        }
        #endregion



        #region 用户相关
        /// <summary>
        /// 当前用户会员服务对象
        /// </summary>
        private User.IMembership membership;

        /// <summary>
        /// 用户会员服务对象
        /// </summary>
        public virtual User.IMembership Membership
        {
            get
            {
                if (membership == null)
                {
                    // The membership is built on Provider, so its first access also opens the
                    // database. Read runs once per controller.
                    membership = new User.UserMembership(this.Provider);
                    membership.Read();
                }
                return membership;
            }
        }
        #endregion

        #region 重载方法

        protected override void Dispose(bool disposing)
        {
            // Disposal happens only if Provider was ever touched. A controller that never used
            // Provider or Membership opened nothing and has nothing to release.
            if (provider!=null)
            {
                provider.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
