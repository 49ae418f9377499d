/*
 * Base controller that holds per-request resources for every controller. It creates a database
 * provider and a member record only on first use, offers a ViewData title shortcut, and logs
 * unhandled action exceptions through log4net. The provider opened on demand is the same one
 * disposed when the controller is disposed, and Membership reads through that provider.
 */
using System;
using System.ServiceModel.Activation;
using System.Web;
using System.Web.Mvc;

using log4net;
using log4net.Config;
using System.IO;

using BeldeRia.Data;
using BeldeRia.Service.User;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 该类可以保证本站所有控制器是线程兼容的.
    /// </summary>
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// 获取或设置当前控制器视图的标题
        /// </summary>
        protected string title
        {
            // Returns an empty string rather than null when no title has been set.
            get { return ViewData["title"] == null ? string.Empty : ViewData["title"].ToString(); }
            set { ViewData["title"] = value; }
        }

        #region 全局属性

        private IDbProvider provider = null;
        /// <summary>
        /// 获取该控制器实例使用的数据提供器(只有访问该属性时才会进行初始化)
        /// </summary>
        protected IDbProvider Provider
        {
            get {
                // Created and opened on first access, so a controller that never touches Provider
                // never opens a connection.
                if (provider == null)
                {
                    provider = ProviderManager.Factory.CreateDbProvider();
                    provider.Open();
                }
                return provider; 
            }
        }

        private IMembership membership = null;
        /// <summary>
        /// 获取当前控制器的成员信息(只有访问该属性时才会进行初始化)
        /// </summary>
        public virtual IMembership Membership
        {
            get {
                if (membership == null)
                {
                    // Built on the shared Provider, so reading Membership also opens the database
                    // connection if it is not open yet.
                    membership = new UserMembership(Provider);
                    membership.Read();
                }
                return membership;
            }
        }

        #endregion
        /// <summary>
        /// log4net日志记录器
        /// </summary>
        protected readonly ILog Logger = LogManager.GetLogger(typeof(BaseController));


        public BaseController()
        {
            // Stored when the controller is built so views can work out how long the request took.
            ViewData["starttime"] = DateTime.Now;//保存这个对象可以判断吞吐时间

            // Runs each time a controller is constructed; it loads log4net settings from the
            // application config file and watches that file for changes.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
        }

        #region Mvc事件
        /// <summary>
        /// 异常离开方法
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnException(ExceptionContext filterContext)
        {
            Logger.Error("系统出现未处理错误:", filterContext.Exception);// 记录异常信息到日志
            base.OnException(filterContext);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Checks the field, not the property, so disposing never opens a connection just to
            // close it again.
            if (provider != null) provider.Dispose();
            base.Dispose(disposing);
        }
    }
}
