/*
 * Base class for admin controllers that makes every view they render resolve through one
 * AdminViewEngine. The engine is built once and kept in static fields shared by all instances, so
 * it is created by whichever instance is constructed first and reused afterwards. The View
 * override attaches that engine's collection to each ViewResult, and the Message helpers depend on
 * it because they render the "message" view through that override. Membership is replaced by a
 * lazily loaded AdminMembership that reads through the inherited Provider, while UserMembership
 * still exposes the base class's ordinary user membership.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 所有管理员使用的类.
    /// </summary>
    /// <remarks>继承自BaseController.</remarks>
    public abstract class AdminBaseController : BaseController
    {
        /// <summary>
        /// Holds the admin engine and is assigned to every ViewResult built here, so view lookup
        /// skips the globally registered engines.
        /// </summary>
        static ViewEngineCollection adminViewEngineCollection = new ViewEngineCollection();
        /// <summary>
        /// Stays null until the engine has been added to the collection, which lets it serve as the
        /// "already initialised" flag.
        /// </summary>
        static AdminViewEngine currentViewEngine;
        static object lockObject = new object();

        /// <summary>
        /// 初始化 <see cref="AdminBaseController"/> 类的新实例.
        /// </summary>
        /// <remarks>管理员类会自动加载系统自带的AdminViewEngine视图引擎.</remarks>
        public AdminBaseController()
        {
            //初始化一个AdminViewEngine的实例
            if (currentViewEngine == null)
            {
                lock (lockObject)
                {
                    // Checked again inside the lock so that two threads that both saw null cannot
                    // add two engines to the shared collection.
                    if (currentViewEngine == null)
                    {
                        AdminViewEngine engine = new AdminViewEngine();
                        adminViewEngineCollection.Add(engine);
                        // Assigned only after Add, so a thread that skips the lock on a non-null
                        // value always finds the engine already in the collection.
                        currentViewEngine = engine;
                    }
                }
            }
        }

        /// <summary>
        /// Cached per controller instance and stays null until Membership is first read.
        /// </summary>
        private User.AdminMembership membership;

        /// <summary>
        /// 获取用户登录信息.
        /// </summary>
        /// <value>The membership.</value>
        public override User.IMembership Membership
        {
            get
            {
                if (membership == null)
                {
                    membership = new User.AdminMembership();
                    // Reading Provider opens the data connection if it is not open yet, so the
                    // provider is ready before Read runs.
                    membership.Provider = this.Provider;
                    membership.Read();
                }
                return membership;
            }
        }

        /// <summary>
        /// 获取登陆的用户.
        /// </summary>
        protected User.IMembership UserMembership
        {
            get
            {
                // Goes to BaseController.Membership, which keeps its own field and builds a
                // UserMembership; a controller can hold both admin and user login state on the
                // same provider.
                return base.Membership;
            }
        }

        #region 辅助方法

        /// <summary>
        /// actioin方法回调,提示信息并提供跳转.
        /// </summary>
        /// <param name="title">标题.</param>
        /// <param name="content">要提示的文本.</param>
        /// <param name="jumpRoute">要跳转的路由相关参数.</param>
        /// <param name="jumpUrl">点击跳转标签上的链接地址.</param>
        /// <param name="icon">显示在屏幕上的图标.</param>
        /// <returns>ActionResult实例.</returns>
        [NonAction]
        public ActionResult Message(string title, string content, object jumpRoute, string jumpUrl, MessageIcon icon)
        {
            MessageEntity message = new MessageEntity();
            message.Title = title;
            message.Content = content;
            // Turns the properties of an anonymous object into route values, for example new { id
            // = 5 } becomes the key "id" with the value 5.
            message.JumpRoute = new RouteValueDictionary(jumpRoute);
            message.JumpUrl = jumpUrl;
            message.Icon = icon;
            ViewData.Model = message;
            // View(string) passes a null model to the overridden View, and a null model leaves the
            // ViewData.Model set above in place.
            return View("message");
        }

        /// <summary>
        /// actioin方法回调,提示信息并提供跳转.
        /// </summary>
        /// <param name="title">标题.</param>
        /// <param name="content">要提示的文本.</param>
        /// <param name="url">点击跳转的链接地址.</param>
        /// <param name="icon">显示在屏幕上的图标.</param>
        /// <returns>返回ActionResult实例.</returns>
        [NonAction]
        public ActionResult Message(string title, string content, string url, MessageIcon icon)
        {
            MessageEntity message = new MessageEntity();
            message.Title = title;
            message.Content = content;
            message.JumpUrl = url;
            message.Icon = icon;
            ViewData.Model = message;
            return View("message");
        }

        /// <summary>
        /// actioin方法回调,提示信息并提供跳转.
        /// </summary>
        /// <param name="title">标题.</param>
        /// <param name="content">要提示的文本.</param>
        /// <param name="icon">显示在屏幕上的图标.</param>
        /// <returns>返回ActionResult实例.</returns>
        [NonAction]
        public ActionResult Message(string title, string content, MessageIcon icon)
        {
            MessageEntity message = new MessageEntity();
            message.Title = title;
            message.Content = content;
            message.Icon = icon;
            // JumpUrl holds complete anchor markup here rather than a bare address, giving a link
            // that goes back through the browser history.
            message.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
            ViewData.Model = message;
            return View("message");
        }

        /// <summary>
        /// 返回一个View类的实例.
        /// </summary>
        /// <param name="viewName">显示在ViewData中的名称.</param>
        /// <param name="masterName">显示在母版中的名称.</param>
        /// <param name="model">模型实例.</param>
        /// <returns>View类的实例.</returns>
        [NonAction]
        protected override ViewResult View(string viewName, string masterName, object model)
        {
            // The base result starts out with the default engine collection; it is swapped before
            // returning so the lookup at execution time uses the admin engine.
            ViewResult viewResult = base.View(viewName, masterName, model);
            //使用AdminViewEngine视图引擎
            viewResult.ViewEngineCollection = adminViewEngineCollection;
            return viewResult;
        }
        #endregion 辅助方法
    }

}
