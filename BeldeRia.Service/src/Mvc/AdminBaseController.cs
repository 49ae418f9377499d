/*
 * Base for admin controllers. It supplies a lazily read admin membership, three Message helpers
 * that fill a MessageEntity and render the "message" view, and a View override. The override
 * points every admin view result at a static engine collection containing only AdminViewEngine, so
 * admin views are resolved apart from the site's engines. The engine is created once per process
 * by the first constructed controller. The Message helpers go through View, so they also use the
 * admin engine.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 后台使用的控制器基类
    /// </summary>
    public abstract class AdminBaseController
        : BaseController
    {
        #region 域
        /// <summary>
        /// Per-request cache of the admin membership. It stays null until Membership is first read.
        /// </summary>
        private User.AdminMembership membership;

        private static AdminViewEngine currentViewEngine;

        /// <summary>
        /// Shared by all admin controllers. After the first construction it holds exactly one
        /// AdminViewEngine.
        /// </summary>
        private static ViewEngineCollection adminViewEngineCollection =
                new ViewEngineCollection();

        private static object lockObject = new object();
        #endregion

        #region 构造函数
        public AdminBaseController()
        {
            // Double-checked locking. The outer test skips the lock after the first construction;
            // the inner test stops two racing threads from both adding an engine to the
            // collection.
            if (currentViewEngine == null)
            {
                lock (lockObject)
                {
                    if (currentViewEngine == null)
                    {
                        currentViewEngine = new AdminViewEngine();
                        adminViewEngineCollection.Add(currentViewEngine);
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// On first access this builds AdminMembership from Provider and calls Read. Provider must
        /// therefore be usable by then.
        /// </summary>
        public override User.IMembership Membership
        {
            get
            {
                if (membership == null)
                {
                    membership = new User.AdminMembership();
                    membership.Provider = Provider;
                    membership.Read();
                }
                return membership;
            }
        }
        /// <summary>
        /// Exposes the base class's front-end user membership alongside the admin one.
        /// </summary>
        protected User.IMembership UserMembership
        {
            get
            {
                return base.Membership;
            }
        }
        [NonAction]
        public ActionResult Message(string title, string content,
            object jumpRoute, string jumpUrl, MessageIcon icon)
        {
            MessageEntity msg = new MessageEntity();
            msg.Title = title;
            msg.Content = content;
            // Builds the route from an anonymous object, for example new { controller = "blog",
            // action = "index" }.
            msg.JumpRoute = new RouteValueDictionary(jumpRoute);
            msg.JumpUrl = jumpUrl;
            msg.Icon = icon;
            ViewData.Model = msg;
            return View("message");
        }
        [NonAction]
        public ActionResult Message(string title, string content,
            string url, MessageIcon icon)
        {
            MessageEntity msg = new MessageEntity();
            msg.Title = title;
            msg.Content = content;
            msg.JumpUrl = url;
            msg.Icon = icon;
            ViewData.Model = msg;
            return View("message");
        }
        [NonAction]
        public ActionResult Message(string title, string content, MessageIcon icon)
        {
            MessageEntity msg = new MessageEntity();
            msg.Title = title;
            msg.Content = content;
            msg.Icon = icon;
            // Defaults to a browser-history back link, the same markup the authorization filter
            // uses.
            msg.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
            ViewData.Model = msg;
            return View("message");
        }

        /// <summary>
        /// 指定模板,可进行视图自动判断.
        /// </summary>
        /// <param name="viewName">模版路径</param>
        /// <param name="masterName">主页模板</param>
        /// <param name="model">模型</param>
        /// <returns>控制器返回原始数据</returns>
        [NonAction]
        protected override ViewResult View(string viewName, string masterName, object model)
        {
            var r = base.View(viewName, masterName, model);
            // Controller's other View overloads funnel into this one, so every admin view,
            // including "message", is searched only by AdminViewEngine.
            r.ViewEngineCollection = adminViewEngineCollection;
            return r;
        }
    }
}
