/*
 * Site-wide controller base. On first construction it registers the skin view engine, and on every
 * construction it fills ViewData with site state, configuration and categories. Before each action
 * it runs a fixed series of steps: visit counting, the site-closed check, the post-rate check, the
 * IP blacklist check, then online-user tracking. Static fields (view engine, online IP table, last
 * cleanup time, blacklist) are shared by all requests and guarded by one lock object. A check
 * reports a problem by putting a message view into the filter result. State is written back at
 * most once per request, and only when hits or the online peak changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

using BeldeRia.Entity;
using BeldeRia.Utility;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 本站基本控制器,该类可以保证本站所有控制器是线程兼容的.
    /// </summary>
    public abstract class BlogBaseController : BaseController
    {
        #region 属性


        /// <summary>
        /// 主题视图引擎
        /// </summary>
        static private BlogViewEngine currentViewEngine;

        /// <summary>
        /// 在线用户缓存,用于保存一定时间内所有访问IP
        /// (缓存是程序全局唯一的,所以所有的对缓存的增加与删除都要进行线程同步)
        /// </summary>
        static private Dictionary<string, DateTime> onlineCache = new Dictionary<string, DateTime>();

        /// <summary>
        /// 在线用户清理时间(说明:它是用于判断是否应该重置onlineCache的)
        /// </summary>
        static private DateTime onlineClearTime = DateTime.Now;


        /// <summary>
        /// IP黑名单(它是Config.badip提取的)
        /// </summary>
        static private List<string> blackips = null;
        /// <summary>
        /// 获取黑名单IP(它是Config.badip提取的)
        /// </summary>
        protected List<string> blackIps
        {
            get
            {
                if (blackips == null)
                {
                    string[] temp = Config.Get(this.Provider).badip.Split('|');
                    // The second null check inside the lock stops two first requests from both
                    // building the list.
                    lock (lockObject)
                    {
                        if (blackips == null)
                        {
                            List<string> list = new List<string>();
                            foreach (string item in temp)
                            {
                                list.Add(item.Trim());
                            }
                            blackips = list;
                        }
                    }
                }
                return blackips;
            }
        }

        #region 线程对象

        /// <summary>
        /// 控制器线程对象
        /// </summary>
        static private object lockObject = new object();
        #endregion
        #endregion

        #region 构造方法
        public BlogBaseController()
        {
            // The engine is created from the configured skin path on the first construction and
            // added to the global ViewEngines list; the check repeated under the lock keeps it
            // from being registered twice.
            if (currentViewEngine == null)
            {
                string config = Config.Get(this.Provider).skinpath;//提取站点配置
                lock (lockObject)
                {
                    if (currentViewEngine == null)
                    {
                        currentViewEngine = new BlogViewEngine(config);
                        ViewEngines.Engines.Add(currentViewEngine);
                    }
                }
            }
            // skinname and skinpath both come from the shared engine, which the SkinName setter may have changed.
            ViewData["skinname"] = currentViewEngine.SkinName;
            //为了让IE6的用户也能完全使用兼容模式,这里转换路径为相对于站点的
            ViewData["skinpath"] = string.Format("skins/{0}/", currentViewEngine.SkinName);

            ViewData["state"] = State.Get(this.Provider);
            ViewData["config"] = Config.Get(this.Provider);
            ViewData["categories"] = Category.Get(this.Provider);
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 视图引擎,它可以动态切换视图布局
        /// </summary>
        protected string SkinName
        {
            get { return currentViewEngine.SkinName; }
            set
            {
                ViewData["skinname"] = value;
                //为了让IE6的用户也能完全使用兼容模式,这里转换路径为相对于站点的
                ViewData["skinpath"] = string.Format("skins/{0}/", value);
                // This changes the static engine, so the new skin applies to every later request,
                // not only to this controller.
                currentViewEngine.SkinName = value;
            }
        }
        #endregion
        #region EE方法
        protected override void OnResultExecuting(ResultExecutingContext filterContext)
        {
        }
        /// <summary>
        /// 返回一个包含消息内容的视图结果
        /// </summary>
        /// <param name="messageEntity">要传递的消息对象</param>
        /// <returns>包含消息内容的视图结果</returns>
        [NonAction]
        public ActionResult Message(MessageEntity messageEntity)
        {
            ViewData.Model = messageEntity;
            // The page title is the message title followed by the site title, e.g. "Error - Blog";
            // the message view is rendered with the common layout.
            title = string.Format("{0} - {1}", messageEntity.Title, Config.Get(this.Provider).title);
            return View("message", "common");
        }
        /// <summary>
        /// 返回一个包含消息内容的视图结果(它会设置存在跳转连接情况)
        /// </summary>
        /// <returns>包含消息内容的视图结果</returns>
        [NonAction]
        public ActionResult Message(string title, string content, MessageIcon icon)
        {
            MessageEntity temp = new MessageEntity();
            temp.Title = title;
            temp.Content = content;
            // The default jump is an HTML back link that the message view renders.
            temp.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
            temp.Icon = icon;
            return Message(temp);
        }
        /// <summary>
        /// 返回一个包含消息内容的视图结果(它会设置存在跳转连接情况)
        /// </summary>
        /// <returns>包含消息内容的视图结果</returns>
        [NonAction]
        public ActionResult Message(string title, string content, RouteValueDictionary jumproute, string jumpName, MessageIcon icon)
        {
            MessageEntity temp = new MessageEntity();

            temp.Title = title;
            temp.Content = content;
            temp.JumpRoute = jumproute;
            // In this overload JumpUrl carries the caller's jump name instead of the back link,
            // next to the route in JumpRoute.
            temp.JumpUrl = jumpName;
            temp.Icon = icon;
            return Message(temp);
        }
        /// <summary>
        /// 返回一个包含消息内容的视图结果(它会设置存在跳转连接情况)
        /// </summary>
        /// <returns>包含消息内容的视图结果</returns>
        [NonAction]
        public ActionResult Message(string title, string content, object jumproute, string jumpname, MessageIcon icon)
        {
            // An anonymous object such as new { id = 3 } is turned into route values.
            return Message(title, content, new RouteValueDictionary(jumproute), jumpname, icon);
        }
        /// <summary>
        /// 返回一个响应特定文件的结果(同时它会进行文件下载次数的统计)
        /// </summary>
        /// <param name="id">文件ID</param>
        /// <returns>当前控制器要返回的ActionResult</returns>
        [NonAction]
        public ActionResult ResponseFile(int id)
        {
            // Hands this controller's provider to the result, so the download and the hit update
            // run on the same open connection.
            return new FileResult(this.Provider) { FileID = id };
        }
        /// <summary>
        /// 异常离开方法
        /// </summary>
        /// <param name="filterContext"></param>
        [NonAction]
        protected override void OnException(ExceptionContext filterContext)
        {
            lb_log temp = new lb_log();
            // Goes through Membership, so logging an error also loads the current user.
            temp.user = this.Membership.User.name;
            temp.time = DateTime.Now;
            System.Web.Mvc.UrlHelper helper = (filterContext.Controller as Controller).Url;
            temp.page = helper.RouteUrl(filterContext.RouteData.Values);
            temp.ip = Fetch.UserIp;//拿用户ip
            System.Text.StringBuilder tempBuilder = new System.Text.StringBuilder();
            var e = filterContext.Exception;
            // Walks the inner-exception chain and numbers each message; an outer "A" wrapping "B"
            // gives "1.A\r\n2.B\r\n".
            for (int i = 1; e != null;i++ )
            {
                tempBuilder.AppendFormat("{0}.{1}\r\n", i, e.Message);
                e = e.InnerException;
            }
            temp.message = tempBuilder.ToString();//写入message
            Log.Write(this.Provider, temp);

            //显示错误消息
            filterContext.ExceptionHandled = true;
            // With the exception marked handled and a message view set, the visitor sees the error
            // page; the base call still writes the exception to log4net.
            filterContext.Result = Message("系统错误", "对不起,系统出现了未处理的错误.", MessageIcon.Error);
            base.OnException(filterContext);
        }
        /// <summary>
        /// 执行方法之前方法
        /// </summary>
        /// <param name="filterContext"></param>
        [NonAction]
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            //检查系统是否当前开放(如果否则不再执行方法输出"站点已经关闭"的错误)
            if (!Config.Get(this.Provider).isopen)
            {
                // When the site is closed, the message view replaces the action result, but the
                // later checks still run and any of them may set its own message result over this
                // one.
                MessageEntity temp = new MessageEntity();
                temp.Title = "站点已经被关闭";
                temp.Content = "本站目前已经关闭,如果疑问,请与管理员联系.";
                temp.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                temp.Icon = MessageIcon.Error;
                ((Controller)filterContext.Controller).ViewData.Model = temp;

                ViewResult view = new ViewResult();
                view.ViewData = ((Controller)filterContext.Controller).ViewData;
                view.ViewName="message";
                filterContext.Result = view;
            }

            bool isSave = false;
            lb_state model = State.Get(this.Provider);
            lb_config config = Config.Get(this.Provider);
            //检查cookie
            var infoCookie = filterContext.HttpContext.Request.Cookies[WebConfig.PrefixKey + "VisitInfomation"];
            // The default of one year ago means a first visit always counts a hit; a cookie that
            // cannot be parsed becomes DateTime.MinValue and is treated the same way.
            DateTime hitDate = DateTime.Now.AddYears(-1);
            if (infoCookie != null)
            {
                DateTime.TryParse(infoCookie.Value, out hitDate);
            }
            else//不存在则创建它
            {
                infoCookie = new HttpCookie(WebConfig.PrefixKey + "VisitInfomation");
            }
            // A hit is counted only when the previous request was more than 15 minutes earlier;
            // e.g. requests at 10:00, 10:10 and 10:30 count at 10:00 and 10:30, because the cookie
            // is refreshed on every request.
            if ((DateTime.Now - hitDate).TotalMinutes > 15)//15分钟保存一次点击数据
            {
                model.hits += 1;
                isSave = true;
            }

            // The cookie now holds the current time.
            infoCookie.Value = DateTime.Now.ToString();
            filterContext.HttpContext.Response.Cookies.Add(infoCookie);



            //检查对方Post时间(通过Cookie可以进行简单的限制)
            if (config.posttime > 0)
            {
                // Only requests with form fields are limited, and the time is measured from the
                // last accepted post, which the PostTime cookie holds, not from the last page view.
                if (base.Request.Form.Count > 0)//如果以Form提交数据
                {
                    HttpCookie postCookie = filterContext.HttpContext.Request.Cookies[WebConfig.PrefixKey + "PostTime"];
                    DateTime postDate = DateTime.MinValue;
                    if (postCookie != null) DateTime.TryParse(postCookie.Value, out postDate);
                    if ((DateTime.Now - postDate).TotalSeconds < config.posttime)
                    {
                        MessageEntity temp = new MessageEntity();
                        temp.Title = "无法提交数据";
                        temp.Content = string.Format("对不起,您连续提交数据的速度过快,请在{0}秒后重试.", config.posttime);
                        temp.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                        temp.Icon = MessageIcon.Error;
                        ((Controller)filterContext.Controller).ViewData.Model = temp;

                        ViewResult view = new ViewResult();
                        view.ViewData = ((Controller)filterContext.Controller).ViewData;
                        view.ViewName = "message";
                        filterContext.Result = view;
                    }
                    else
                    {
                        filterContext.HttpContext.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "PostTime", DateTime.Now.ToString()));
                    }
                }
            }


            //检查用户ip()
            if (!string.IsNullOrEmpty(config.badip))
            {
                // The client IP must equal one of the trimmed blacklist entries exactly.
                var item = blackIps.FirstOrDefault(b => b == Fetch.UserIp);
                if (!string.IsNullOrEmpty(item))
                {
                    MessageEntity temp = new MessageEntity();
                    temp.Title = "权限错误";
                    temp.Content = "对不起,您无权访问本站,如有疑问,请与管理员联系.";
                    temp.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                    temp.Icon = MessageIcon.Error;
                    ((Controller)filterContext.Controller).ViewData.Model = temp;

                    ViewResult view = new ViewResult();
                    view.ViewData = ((Controller)filterContext.Controller).ViewData;
                    view.ViewName = "message";
                    filterContext.Result = view;
                }
            }

            //像onlineCache增加一个IP(如果能取出IP的话)
            string userip = Fetch.UserIp;
            DateTime now = DateTime.Now;
            // Removing and then adding refreshes the IP's last-seen time; requests with no IP are
            // never tracked.
            if (!string.IsNullOrEmpty(userip))
            {
                lock (lockObject)
                {
                    if (onlineCache.ContainsKey(userip))
                    {
                        onlineCache.Remove(userip);
                    }
                    onlineCache.Add(userip, now);
                }
            }

            //清理onlineCache及保证在线记录正常
            if ((now - onlineClearTime).TotalMinutes > 30)
            {
                // Cleanup runs at most every 30 minutes and only when a request arrives, dropping
                // IPs not seen for over 30 minutes; the count can therefore include an IP idle for
                // up to about an hour.
                lock (lockObject)
                {
                    //移除不再在线的ip
                    var list = onlineCache.Where(o => (now - o.Value).TotalMinutes > 30).ToList();
                    for (int i = 0; i < list.Count; i++)
                    {
                        onlineCache.Remove(list[i].Key);
                    }
                }
                onlineClearTime = now;
            }
            ViewData["online"] = onlineCache.Count;

            //适当的时候保存state的在线量记录
            if (onlineCache.Count > model.online)
            {
                // model.online holds the highest online count seen so far; this code only raises
                // it.
                model.online = onlineCache.Count;
                isSave = true;
            }

            //统一更新基本信息这里的更改
            if (isSave)
            {
                // One write covers both the hit change and the peak change.
                State.Update(this.Provider, model);
            }

            base.OnActionExecuting(filterContext);
        }
        /// <summary>
        /// 方法已经执行方法
        /// </summary>
        /// <param name="filterContext"></param>
        [NonAction]
        protected override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            base.OnActionExecuted(filterContext);
            // Read after the action has run, so the count includes the queries the action made.
            ViewData["querynum"] = this.Provider.QueryNum;
        }
        #endregion
    }
}
