/*
 * Base controller for the blog's MVC pages. The constructor registers one skin view engine for the
 * whole process, then fills ViewData with the skin, State, Config and category list. Before each
 * action, OnActionExecuting checks whether the site is closed, how fast posts come and whether the
 * IP is blacklisted; a failing check replaces the result with the "message" view. The same step
 * counts visits, tracks online IPs in a static dictionary and saves State only when a counter
 * changed. Unhandled exceptions are logged and shown as an error message page, and every Message
 * overload ends in Message(MessageEntity).
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using BeldeRia.Utility;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 博客专用基础控制器
    /// </summary>
    public abstract class BlogBaseController : BaseController
	{
        /// <summary>
        /// Shared by every controller instance. It is created once and added to ViewEngines.Engines
        /// once, under lockObject.
        /// </summary>
        private static BlogViewEngine currentViewEngine;

        /// <summary>
        /// 初始化限制
        /// </summary>
        public BlogBaseController()
        {
            if (currentViewEngine == null)
            {
                // Config is read before the lock is taken. The second null check inside the lock
                // makes sure only one engine is created and registered when first requests race.
                string skinpath = Service.Config.Get(this.Provider).skinpath;
                lock (lockObject)
                {
                    if (currentViewEngine == null)
                    {
                        currentViewEngine = new BlogViewEngine(skinpath);
                        ViewEngines.Engines.Add(currentViewEngine);
                    }
                }
            }

            // 加载系统全局信息
            ViewData["skinname"] = currentViewEngine.SkinName;
            // skinname comes from the shared engine but skinpath from Config, so the two can
            // differ after SkinName has been set.
            ViewData["skinpath"] = string.Format("skins/{0}/", Service.Config.Get(this.Provider).skinpath);
            ViewData["state"] = Service.State.Get(this.Provider);
            ViewData["config"] = Service.Config.Get(this.Provider);
            // These entries are set for every request, so any view can read the state, config and
            // categories without the action loading them.
            ViewData["categories"] = Service.Category.Get(this.Provider);
        }

        /// <summary>
        /// 当前站点皮肤名称
        /// </summary>
        protected string SkinName
        {
            get
            {                   
                return currentViewEngine.SkinName;
            }
            set
            {
                // ViewData changes for this request only. Setting the engine's SkinName changes
                // the skin for every later request. For example, "blue" gives a skinpath of
                // "skins/blue/".
                ViewData["skinname"] = value;
                ViewData["skinpath"] = string.Format("skins/{0}/", value);
                currentViewEngine.SkinName = value;
            }
        }

        /// <summary>
        /// 在页面返回结果被应用到响应之前调用
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnResultExecuting(ResultExecutingContext filterContext)
        {
        }

        #region 消息提示

        /// <summary>
        /// 消息提示操作
        /// </summary>
        /// <param name="messageEntity"></param>
        /// <returns></returns>
        [NonAction]
        public ActionResult Message(MessageEntity messageEntity)
        {
            // The page title becomes "<message title> - <site title>". View(name, master) renders
            // the "message" view inside the "common" master.
            this.ViewData.Model = messageEntity;
            base.title = string.Format("{0} - {1}", messageEntity.Title, Config.Get(this.Provider).title);
            return View("message", "common");
        }

        /// <summary>
        /// 消息提示操作
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">消息内容</param>
        /// <param name="icon">图标名称</param>
        /// <returns></returns>
        [NonAction]
        public ActionResult Message(string title, string content, MessageIcon icon)
        {
            MessageEntity message = new MessageEntity();
            message.Title = title;
            message.Content = content;
            // In this overload JumpUrl holds ready-made link markup that goes back in the browser
            // history.
            message.JumpUrl ="<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
            message.Icon=icon;
            return Message(message);
        }
        /// <summary>
        /// 消息提示操作
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">消息内容</param>
        /// <param name="jumproute">跳转路由字典</param>
        /// <param name="jumpName">跳转显示文字</param>
        /// <param name="icon">图标名称</param>
        /// <returns></returns>
        [NonAction]
        public ActionResult Message(string title, string content, RouteValueDictionary jumproute,string jumpName, MessageIcon icon)
        {
            MessageEntity message = new MessageEntity();
            message.Title = title;
            message.Content = content;
            message.JumpRoute = jumproute;
            // Here JumpUrl holds only the link text, and the link target goes in JumpRoute.
            message.JumpUrl = jumpName;
            message.Icon = icon;
            return Message(message);
        }
        /// <summary>
        /// 消息提示操作
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">消息内容</param>
        /// <param name="jumproute">跳转路由对象</param>
        /// <param name="jumpname">跳转显示文字</param>
        /// <param name="icon">图标名称</param>
        /// <returns></returns>
        [NonAction]
        public ActionResult Message(string title, string content, object jumproute, string jumpname, MessageIcon icon)
        {
            // RouteValueDictionary reads the object's public properties, so new { action = "index"
            // } becomes one route entry.
            return Message(title, content, new RouteValueDictionary(jumproute), jumpname, icon);
        }
        #endregion

        #region 文件管理
        /// <summary>
        /// 文件输出
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [NonAction]
        public ActionResult ResponseFile(int id)
        {
            return new FileResult(this.Provider) { FileID = id };
        }
        #endregion

        #region 重载方法

        /// <summary>
        /// 当controller中出现未经处理的异常时触发
        /// </summary>
        /// <param name="filterContext"></param>
        [NonAction]
        protected override void OnException(ExceptionContext filterContext)
        {
            //记录异常日志
            lb_log log = new lb_log();
            log.user = Membership.User.name;
            log.time = System.DateTime.Now;
            UrlHelper url = ((Controller)filterContext.Controller).Url;
            log.page = url.RouteUrl(filterContext.RouteData.Values);
            log.ip = Fetch.UserIp;
            System.Text.StringBuilder msg = new System.Text.StringBuilder();
            Exception e = filterContext.Exception;
            // Numbers each exception along the inner chain. An outer error that wraps one inner
            // error gives the lines "1.outer message" and "2.inner message".
            for (int i = 1; e != null; i++, e = e.InnerException)
            {
                msg.AppendFormat("{0}.{1}\r\n",i,e.Message);
            }
            log.message = msg.ToString();
            Service.Log.Write(this.Provider,log);

            // Marking the exception handled and setting Result makes MVC render the error message
            // page instead of letting the exception propagate.
            filterContext.ExceptionHandled = true;
            filterContext.Result = Message("系统错误", "对不起,系统出现了未处理的错误.", MessageIcon.Error);
            base.OnException(filterContext);
        }
        #endregion

        #region 安全控制
        /// <summary>
        /// 在调用的控制器方法收到一个请求之前调用
        /// </summary>
        /// <param name="filterContext"></param>
        [NonAction]
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            //检查是否开启站点
            if (!Config.Get(this.Provider).isopen)
            {
                // Setting Result stops the action from running, but the method carries on. Visit
                // and online counting still happen, and a later check may replace this result.
                MessageEntity message = new MessageEntity();
                message.Title = "站点已经被关闭";
                message.Content = "本站目前已经关闭,如果疑问,请与管理员联系.";
                message.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                message.Icon = MessageIcon.Error;
                ((filterContext.Controller as Controller)).ViewData.Model = message;
                ViewResult viewResult = new ViewResult();
                viewResult.ViewData = (filterContext.Controller as Controller).ViewData;
                viewResult.ViewName = "message";
                filterContext.Result = viewResult;
            }

            //更新浏览统计
            bool stateChanged = false;
            lb_state state = Service.State.Get(this.Provider);
            lb_config config = Service.Config.Get(this.Provider);
            HttpCookie cookie = filterContext.HttpContext.Request.Cookies[WebConfig.PrefixKey+"VisitInfomation"];
            //用于记录访问信息的时间
            DateTime visitTime = DateTime.Now.AddYears(-1);
            if (cookie != null)
            {
                DateTime.TryParse(cookie.Value, out visitTime);
            }
            else
            {
                cookie = new HttpCookie(WebConfig.PrefixKey + "VisitInfomation");
            }
            // Counts a hit once per 15 minutes per browser. The cookie is rewritten on every
            // request, so a visitor who returns every 10 minutes is counted only on the first
            // visit.
            if ((DateTime.Now - visitTime).TotalMinutes > 15)
            {
                ++state.hits; //更新浏览统计数
                stateChanged = true;  //更新站点全局统计
            }
            cookie.Value = DateTime.Now.ToString(); //更新时间
            filterContext.HttpContext.Response.Cookies.Add(cookie); //更新cookie信息

            //检查评论灌水时间限制
            if (config.posttime > 0 && base.Request.Form.Count>0)
            {
                // Applies only when posttime is positive and the request carries form fields.
                // posttime is in seconds: with 30, a post 10 seconds after the last accepted one
                // is refused.
                HttpCookie postCookie = filterContext.HttpContext.Request.Cookies[WebConfig.PrefixKey + "PostTime"];
                DateTime postTime = DateTime.Now.AddYears(-1);
                if (postCookie != null)
                {
                    DateTime.TryParse(postCookie.Value, out postTime);
                }
                TimeSpan timespan=DateTime.Now-postTime;
                // A missing or unparsable cookie gives a time at least a year back, so a first
                // post always passes.
                if (timespan.TotalSeconds<config.posttime)
                {
                    MessageEntity message = new MessageEntity();
                    message.Title = "无法提交数据";
                    message.Content = string.Format("对不起,您连续提交数据的速度过快,请在{0}秒后重试.", config.posttime);
                    message.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                    message.Icon = MessageIcon.Error;
                    ((filterContext.Controller as Controller)).ViewData.Model = message;
                    ViewResult viewResult = new ViewResult();
                    viewResult.ViewData = (filterContext.Controller as Controller).ViewData;
                    viewResult.ViewName = "message";
                    filterContext.Result = viewResult;
                }
                else
                {
                    // Only an accepted post refreshes the cookie, so refused attempts do not
                    // extend the wait.
                    postCookie = new HttpCookie(WebConfig.PrefixKey + "PostTime");
                    postCookie.Value = DateTime.Now.ToString(); //记录提交时间
                    filterContext.HttpContext.Response.Cookies.Add(postCookie);
                }
            }

            //黑名单限制
            if (!string.IsNullOrEmpty(config.badip))
            {
                string ip=blackIps.FirstOrDefault(b => b == Fetch.UserIp);
                if (!string.IsNullOrEmpty(ip))
                {
                    MessageEntity message = new MessageEntity();
                    message.Title = "权限错误";
                    message.Content = "对不起,您无权访问本站,如有疑问,请与管理员联系.";
                    message.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                    message.Icon = MessageIcon.Error;
                    ((filterContext.Controller as Controller)).ViewData.Model = message;
                    ViewResult viewResult = new ViewResult();
                    viewResult.ViewData = (filterContext.Controller as Controller).ViewData;
                    viewResult.ViewName = "message";
                    filterContext.Result = viewResult;
                }
            }

            //在线统计
            string userIp = Fetch.UserIp;
            DateTime lastActive = DateTime.Now;//最后当前保存点时间
            // Each IP holds one entry, and removing then re-adding it stores the latest time.
            // Dictionary is not thread-safe, so the lock serialises changes from concurrent
            // requests.
            if (!string.IsNullOrEmpty(userIp))
            {
                lock (lockObject)
                {
                    if (onlineCache.ContainsKey(userIp))
                    {
                        onlineCache.Remove(userIp);
                    }
                    onlineCache.Add(userIp, lastActive);
                }
            }

            //清理30分钟没有访问的用户
            if ((lastActive - onlineClearTime).TotalMinutes > 30)
            {
                // Sweeps at most once per 30 minutes. Idle entries are copied to a list first,
                // because removing from a Dictionary while enumerating it throws.
                lock (lockObject)
                {
                    List<KeyValuePair<string, DateTime>> clearOnlineUsers=onlineCache.Where(o=>(lastActive-o.Value).TotalMinutes>30).ToList();
                    for (int i = 0; i < clearOnlineUsers.Count; i++)
                    {
                        onlineCache.Remove(clearOnlineUsers[i].Key);
                    }
                }
                onlineClearTime = lastActive;//更新时间
            }
            
            // state.online keeps the highest count seen. It rises from 5 to 8 when eight IPs are
            // tracked and stays at 8 when fewer remain.
            ViewData["online"] = onlineCache.Count;
            if (onlineCache.Count > state.online)
            {
                state.online= onlineCache.Count;
                stateChanged = true;
            }

            if (stateChanged)
            {
                // A single write covers both a counted hit and a new online peak.
                State.Update(this.Provider, state);
            }
            
            base.OnActionExecuting(filterContext);
        }
        #endregion

        #region 数据统计
        /// <summary>
        /// 在调用操作方法之后被调用
        /// </summary>
        /// <param name="filterContext"></param>
        [NonAction]
        protected override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            //输出当前操作产生的SQL查询数量
            base.OnActionExecuted(filterContext);
            // Read after the action has run, so the count includes the queries the action made.
            ViewData["querynum"] = this.Provider.QueryNum;
        }
        #endregion

        #region 数据缓存
        /// <summary>
        /// 在线用户列表
        /// 索引为Ip地址,值为最后一次保存时间
        /// </summary>
        private static Dictionary<string, DateTime> onlineCache = new Dictionary<string, DateTime>();
        //最后在线列表清理时间
        private static DateTime onlineClearTime = DateTime.Now;
        //黑名单列表缓存
        private static List<string> blackips = null;
        //锁定对象
        private static object lockObject = new object();

        /// <summary>
        /// 允许访问黑名单列表缓存接口
        /// </summary>
        protected List<string> blackIps
        {
            get
            {
                // Built once from Config's badip, split on "|" with each piece trimmed. Nothing in
                // this class resets blackips, so later config changes are not picked up while the
                // process runs.
                if (blackips == null)
                {
                    string[] bList = Service.Config.Get(this.Provider).badip.Split('|');
                    lock (lockObject)
                    {
                        if (blackips == null)
                        {
                            blackips = new List<string>();
                            foreach (var b in bList)
                            {
                                blackips.Add(b.Trim());
                            }
                        }
                    }
                }
                return blackips;
            }
        }
        #endregion
	}
}
