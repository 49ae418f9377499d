/*
 * Abstract base for the blog's front-end controllers. The first construction registers one shared
 * BlogViewEngine. Every construction fills ViewData with the skin, site state, configuration and
 * categories. Before each action, OnActionExecuting checks whether the site is closed, counts hits
 * through a cookie, limits how often forms can be posted, blocks listed IPs, tracks online
 * visitors in a static dictionary, and saves the state when the hit count or online peak changed.
 * OnException logs the whole exception chain and shows the error message view. The static fields
 * are shared by all requests in the app domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

using BeldeRia.Core.Data;
using BeldeRia.Core.Service;
using BeldeRia.Core.Utils;
using BeldeRia.Core.Entities;
using System.Threading;
using BeldeRia.Core.Cache;

namespace BeldeRia.Core.Mvc
{
    public abstract class BlogBaseController : BaseController
    {
        /// <summary>
        /// Maps each client IP to the time of its latest request; shared by all requests, with
        /// writes guarded by requestLock.
        /// </summary>
        static Dictionary<string, DateTime> onlineCache = new Dictionary<string, DateTime>();
        /// <summary>
        /// Time of the last sweep of stale entries; a sweep runs only once more than 30 minutes
        /// have passed since it.
        /// </summary>
        static DateTime onlineClearTime = DateTime.Now;
        /// <summary>
        /// Built from the configured badip list on first use and kept for the life of the app
        /// domain.
        /// </summary>
        static List<string> blackips = null;
        /// <summary>
        /// Guards the lazy setup of both blackips and currentViewEngine.
        /// </summary>
        static object lockObject = new object();
        static ReaderWriterLockSlim requestLock = new ReaderWriterLockSlim();
        static BlogViewEngine currentViewEngine;

        protected List<string> blackIps
        {
            get
            {
                if (blackips == null)
                {
                    string[] blackipArray = Config.Get(Provider).badip.Split('|');
                    lock (lockObject)
                    {
                        if (blackips == null)
                        {
                            List<string> list = new List<string>();
                            foreach (string badip in blackipArray)
                            {
                                list.Add(badip.Trim());
                            }
                            blackips = list;
                        }
                    }
                }
                return blackips;
            }
        }

        public BlogBaseController()
            : base()
        {
            // Double-checked, so only one engine is added to ViewEngines.Engines; the skin name is
            // read from config only at that first construction.
            if (currentViewEngine == null)
            {
                string skinName = Config.Get(Provider).skinpath;
                lock (lockObject)
                {
                    if (currentViewEngine == null)
                    {
                        currentViewEngine = new BlogViewEngine(skinName);
                        ViewEngines.Engines.Add(currentViewEngine);
                    }
                }
            }
            ViewData["skinname"] = currentViewEngine.SkinName;
            // For a skin named default this gives "skins/default/".
            ViewData["skinpath"] = string.Format("skins/{0}/", currentViewEngine.SkinName);

            // These are loaded on every controller construction, before any action runs.
            ViewData["state"] = State.Get(Provider);
            ViewData["config"] = Config.Get(Provider);
            ViewData["categories"] = Service.Category.Get(Provider);
        }

        protected string SkinName
        {
            get
            {
                return currentViewEngine.SkinName;
            }
            set
            {
                ViewData["skinname"] = value;
                ViewData["skinpath"] = string.Format("skins/{0}/", value);
                // Changes the shared engine, so the new skin applies to every later request, not
                // only this one.
                currentViewEngine.SkinName = value;
            }
        }

        /// <summary>
        /// The body is empty and the base implementation is not called.
        /// </summary>
        protected override void OnResultExecuting(ResultExecutingContext filterContext)
        {
        }

        /// <summary>
        /// 显示对话
        /// </summary>
        [NonAction]
        public ActionResult Message(MessageEntity messageEntity)
        {
            this.ViewData.Model = messageEntity;
            // Joins the message title and the configured site title, for example "Error - MyBlog".
            title = string.Format("{0} - {1}", messageEntity.Title, Service.Config.Get(Provider).title);
            return View("message");
        }

        /// <summary>
        /// 显示
        /// </summary>
        [NonAction]
        public ActionResult Message(string title, string content, MessageIcon icon)
        {
            MessageEntity messageEntity = new MessageEntity();
            messageEntity.Title = title;
            messageEntity.Content = content;
            // The default link goes back one step in the browser history.
            messageEntity.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
            messageEntity.Icon = icon;

            return Message(messageEntity);
        }
        [NonAction]
        public ActionResult Message(string title, string content, RouteValueDictionary jumproute, string jumpName, MessageIcon icon)
        {
            MessageEntity messageEntity = new MessageEntity();
            messageEntity.Title = title;
            messageEntity.Content = content;
            messageEntity.JumpRoute = jumproute;
            messageEntity.JumpUrl = jumpName;
            messageEntity.Icon = icon;

            return Message(messageEntity);
        }
        [NonAction]
        public ActionResult Message(string title, string content, object jumproute, string jumpname, MessageIcon icon)
        {
            // Turns the properties of an anonymous object into route values.
            return Message(title, content, new RouteValueDictionary(jumproute), jumpname, icon);
        }
        [NonAction]
        public ActionResult ResponseFile(int id)
        {
            return new FileResult(Provider) { FileID = id };
        }

        [NonAction]
        protected override void OnException(ExceptionContext filterContext)
        {
            lb_log log = new lb_log();
            log.user = Membership.User.name;
            log.time = DateTime.Now;
            UrlHelper urlHelper = (filterContext.Controller as Controller).Url;
            log.page = urlHelper.RouteUrl(filterContext.RouteData.Values);
            log.ip = Fetch.UserIp;
            StringBuilder sarry = new StringBuilder();
            Exception exception = filterContext.Exception;
            int count = 1;
            // Numbers each exception along the InnerException chain; an outer "A" wrapping "B"
            // gives "1.A\r\n2.B\r\n".
            while (exception != null)
            {
                sarry.AppendFormat("{0}.{1}\r\n", count, exception.Message);
                count++;
                exception = exception.InnerException;
            }
            log.message = sarry.ToString();
            Log.Write(Provider,log);

            // Marking the exception handled lets the message view below replace the error.
            filterContext.ExceptionHandled = true;
            filterContext.Result = this.Message("系统错误", "对不起,系统出现了未处理的错误.", MessageIcon.Error);

            base.OnException(filterContext);
        }

        [NonAction]
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The method does not return after setting this result, so the later checks still run
            // and may replace it.
            if (!Service.Config.Get(Provider).isopen)
            {
                object action = filterContext.RouteData.Values["action"];
                // Case-sensitive string comparisons; the code, js and jump actions keep working
                // while the site is closed.
                if (!action.Equals("code") && !action.Equals("js") && !action.Equals("jump"))
                {
                    MessageEntity msgbox = new MessageEntity();
                    msgbox.Title = "站点已经被关闭";
                    msgbox.Content = "本站目前已经关闭,如果疑问,请与管理员联系.";
                    msgbox.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                    msgbox.Icon = MessageIcon.Error;
                    (filterContext.Controller as Controller).ViewData.Model = msgbox;
                    ViewResult jumpResult = new ViewResult();
                    jumpResult.ViewData = (filterContext.Controller as Controller).ViewData;
                    jumpResult.ViewName = "message";
                    filterContext.Result = jumpResult;
                }
            }

            bool isupdate = false;
            lb_state state = Service.State.Get(Provider);
            lb_config config = Service.Config.Get(Provider);

            HttpCookie cookie = filterContext.HttpContext.Request.Cookies[WebConfig.PrefixKey + "VisitInfomation"];
            // Defaults to a year ago so a first visit without the cookie counts as a hit.
            DateTime lasttime = DateTime.Now.AddYears(-1);
            if (cookie != null)
            {
                // An unparsable value leaves lasttime at DateTime.MinValue, which also counts as a
                // hit.
                DateTime.TryParse(cookie.Value, out lasttime);
            }
            else
            {
                cookie = new HttpCookie(WebConfig.PrefixKey + "VisitInfomation");
            }
            // The cookie is refreshed on every request, so browsing with gaps of under 15 minutes
            // counts as only one hit.
            if ((DateTime.Now - lasttime).TotalMinutes > 15)
            {
                state.hits += 1;
                isupdate = true;
            }
            // No expiry is set, so the browser keeps this as a session cookie.
            cookie.Value = DateTime.Now.ToString();
            filterContext.HttpContext.Response.Cookies.Add(cookie);

            if (config.posttime > 0)
            {
                // Checked only for requests that carry form fields; with posttime 30, a post made
                // 10 seconds after the last accepted one is blocked.
                if (Request.Form.Count > 0)
                {
                    //上次提交的时间,而非上次访问的时间
                    HttpCookie postCookie = Request.Cookies.Get(WebConfig.PrefixKey + "PostTime");
                    DateTime posttime = DateTime.MinValue;
                    // A missing or unparsable cookie leaves DateTime.MinValue, so the post is
                    // allowed.
                    if (postCookie != null) DateTime.TryParse(postCookie.Value, out posttime);
                    if ((DateTime.Now - posttime).TotalSeconds < config.posttime)
                    {
                        MessageEntity msgbox = new MessageEntity();
                        msgbox.Title = "无法提交数据";
                        msgbox.Content = string.Format("对不起,您连续提交数据的速度过快,请在{0}秒后重试.", config.posttime);
                        msgbox.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                        msgbox.Icon = MessageIcon.Error;
                        (filterContext.Controller as Controller).ViewData.Model = msgbox;
                        ViewResult jumpResult = new ViewResult();
                        jumpResult.ViewData = (filterContext.Controller as Controller).ViewData;
                        jumpResult.ViewName = "message";
                        filterContext.Result = jumpResult;
                    }
                    else
                    {
                        // The post time is recorded only for accepted posts, so blocked attempts
                        // do not extend the wait.
                        filterContext.HttpContext.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "PostTime", DateTime.Now.ToString()));
                    }
                }
            }
            if (!string.IsNullOrEmpty(config.badip))
            {
                // Needs an exact match between the user's IP and a trimmed list entry.
                string blackip = blackIps.FirstOrDefault(b => b == Fetch.UserIp);
                if (!string.IsNullOrEmpty(blackip))
                {
                    MessageEntity msgbox = new MessageEntity();
                    msgbox.Title = "权限错误";
                    msgbox.Content = "对不起,您无权访问本站,如有疑问,请与管理员联系.";
                    msgbox.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                    msgbox.Icon = MessageIcon.Error;
                    (filterContext.Controller as Controller).ViewData.Model = msgbox;
                    ViewResult jumpResult = new ViewResult();
                    jumpResult.ViewData = (filterContext.Controller as Controller).ViewData;
                    jumpResult.ViewName = "message";
                    filterContext.Result = jumpResult;
                }
            }

            string ip = Fetch.UserIp;
            DateTime lastActive = DateTime.Now;
            if (!string.IsNullOrEmpty(ip))
            {
                // Dictionary is not thread-safe, so even a single assignment takes the write lock.
                requestLock.EnterWriteLock();
                onlineCache[ip] = lastActive;
                requestLock.ExitWriteLock();
            }
            if ((lastActive - onlineClearTime).TotalMinutes > 30)
            {
                // Stale entries are collected under the read lock, then removed under the write
                // lock.
                requestLock.EnterReadLock();
                List<KeyValuePair<string, DateTime>> clearCaches = onlineCache.Where(o => (lastActive - o.Value).TotalMinutes > 30).ToList();
                requestLock.ExitReadLock();
                requestLock.EnterWriteLock();
                for (int i = 0; i < clearCaches.Count; i++)
                {
                    onlineCache.Remove(clearCaches[i].Key);
                }
                requestLock.ExitWriteLock();
                onlineClearTime = lastActive;
            }
            // Counts the distinct IPs in the dictionary, including ones idle for over 30 minutes
            // until a sweep removes them.
            ViewData["online"] = onlineCache.Count;
            // state.online holds the highest count seen so far and only ever grows here.
            if (onlineCache.Count > state.online)
            {
                state.online = onlineCache.Count;
                isupdate = true;
            }
            // The state is written at most once per request, and only when the hits or the online
            // peak changed.
            if (isupdate)
            {
                Service.State.Update(Provider,state);
            }

            base.OnActionExecuting(filterContext);
        }

        [NonAction]
        protected override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            base.OnActionExecuted(filterContext);

            // Set after the action has run, so the count includes every AddQuery call the action
            // made.
            ViewData["querynum"] = Provider.QueryNum;
        }
    }
}
