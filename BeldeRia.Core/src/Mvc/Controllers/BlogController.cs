/*
 * Serves the public blog pages and their form posts: post lists, archives, search and tags, single
 * posts with paged comments, writing, editing and deleting posts, comment and friend-link
 * submission, feeds, trackbacks, uploads and skin scripts. The constructor fills the ViewData that
 * the shared layout reads, taking recent posts and comments from `ObjectCache`. Actions then add
 * or overwrite keys such as `recordcount`, `pagesize` and `calendardata` before rendering a skin
 * view. Write actions check `Authority` flags, validate the form, call Service, then call
 * `RegexRemove` with patterns that match this controller's cache keys. Comment and link posts
 * check the code issued by `Code` through its hashed cookie and then expire that cookie.
 */
namespace BeldeRia.Core.Mvc.Controllers
{
    using BeldeRia.Core.Cache;
    using BeldeRia.Core.Entities;
    using BeldeRia.Core.Service;
    using BeldeRia.Core.User;
    using BeldeRia.Core.Utils;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;

    /// <summary>
    /// `ValidateInput(false)` turns off request validation for every action here. Form fields
    /// containing markup therefore reach the code, and each action decides whether to encode them.
    /// </summary>
    [HandleBlogError, ValidateInput(false)]
    public class BlogController : BlogBaseController
    {
        public BlogController()
        {
            // The sidebar lists are read from `ObjectCache` under fixed keys and queried only when
            // missing. The keys contain "blog" and "comment", which the `RegexRemove` patterns in
            // the write actions match.
            CacheItem<IList<lb_blog>> item = ObjectCache.GetItem<IList<lb_blog>>("blog_side_list");
            if (item == null)
            {
                item = new CacheItem<IList<lb_blog>>();
                item.Key = "blog_side_list";
                item.Object = Service.Blog.Get(Provider, 10, 1, BlogState.Show);
                ObjectCache.Insert<IList<lb_blog>>(item);
            }
            CacheItem<IList<lb_comment>> item2 = ObjectCache.GetItem<IList<lb_comment>>("comment_side_list");
            if (item2 == null)
            {
                item2 = new CacheItem<IList<lb_comment>>();
                item2.Key = "comment_side_list";
                item2.Object = Service.Comment.Get(Provider, 10, 1, CommentState.Show);
                ObjectCache.Insert<IList<lb_comment>>(item2);
            }
            // Sidebar links must be both visible and flagged `isindex`; the `Link` action shows
            // every visible link.
            base.ViewData["friendlinks"] = (from f in Service.FriendLink.Get(Provider)
                                            where f.isshow && f.isindex
                                            select f).ToList<lb_friendlink>();
            base.ViewData["sideblogs"] = item.Object;
            base.ViewData["sidecomments"] = item2.Object;
            base.ViewData["sidearchive"] = Service.Archive.Get(Provider);
            // These are defaults for the sidebar calendar; `FillArchive` replaces `selectdate`
            // with the start of the chosen period.
            base.ViewData["selectdate"] = DateTime.Now;
            base.ViewData["linkdate"] = new List<DateTime>();
            base.ViewData["loginuser"] = base.Membership.User;
            base.ViewData["authority"] = base.Membership.Authority;
            // These are default pager sizes. `Comment` and `Tags` set `pagesize` again to their
            // own sizes.
            base.ViewData["pagesize"] = Service.Config.Get(Provider).blogpage;
            base.ViewData["commentpagesize"] = Service.Config.Get(Provider).commentpage;
        }

        public ActionResult Archive(int? year, int? month, int? day, int? page)
        {
            // A missing year becomes the current year. Month 0 selects the whole year and day 0
            // the whole month. Month 12 with no day rolls the end into January of the next year
            // through `AddMonths(1)`. An impossible date such as month 13 makes the `DateTime`
            // constructor throw, and an empty period makes `FillArchive` throw. Both land in the
            // catch below and become an error page.
            year = (year == null) ? DateTime.Now.Year : year.Value;
            month = (month == null) ? 0 : month.Value;
            page = (page == null) ? 1 : page.Value;
            day = (day == null) ? 0 : day.Value;
            try
            {
                if (month.Value < 1)
                {
                    this.FillArchive(year.Value, page.Value);
                }
                else if (day.Value < 1)
                {
                    this.FillArchive(year.Value, month.Value, page.Value);
                }
                else
                {
                    this.FillArchive(year.Value, month.Value, day.Value, page.Value);
                }
            }
            catch (Exception exception)
            {
                return base.Message("获取日志数据错误", exception.Message, new RouteValueDictionary(new { controller = "blog", action = "index" }), "返回首页", MessageIcon.Error);
            }
            this.title = "查看日志存档 - " + Service.Config.Get(Provider).title;
            // The second argument is the master page name. With `BlogViewEngine` this renders list
            // inside `blog.master`, taken from the controller folder or the shared folder of the
            // current skin.
            return base.View("list", "blog");
        }

        public ActionResult BlogUrlIsExist(string url)
        {
            // Returns JSON `isexist` from `Service.Blog.Exist`, the same test `Post` and
            // `EditPost` apply to the url field.
            return base.Json(new { isexist = Service.Blog.Exist(Provider, url) });
        }

        [ActionName("category"), AcceptVerbs(HttpVerbs.Get)]
        public ActionResult CategoryList(string url, int? page)
        {
            // The category is given only by its `showurl` alias; `List` resolves it to an id.
            return this.List(null, url, page);
        }

        public ActionResult Code()
        {
            // Each call issues a new code and replaces the code cookie that `CommentPost` and
            // `LinkPost` compare against.
            return new CheckCodeResult();
        }

        public ActionResult Comment(int? page)
        {
            page = (page == null) ? 1 : page.Value;
            base.ViewData["recordcount"] = Service.Comment.Count(Provider, CommentState.Show);
            // Shows visible comments across all posts, paged by the configured comment page size.
            base.ViewData.Model = Service.Comment.Get(Provider, Service.Config.Get(Provider).commentpage, page.Value, CommentState.Show);
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            base.ViewData["pagesize"] = Service.Config.Get(Provider).commentpage;
            this.title = string.Format("查看用户评论 - {0}", Service.Config.Get(Provider).title);
            return base.View("commnet", "blog");
        }

        public ActionResult CommentDelete(int? id)
        {
            // A missing id becomes 0 and is rejected, with every id below 1, before any permission
            // check or lookup.
            id = (id == null) ? 0 : id.Value;
            if (id.Value < 1)
            {
                return base.Message("请求错误", "您请求了错误的评论信息", MessageIcon.Error);
            }
            if (!(base.Membership.Authority as Authority).ManageComment)
            {
                return base.Message("您无权进行该操作", "您无权对评论进行删除动作.", MessageIcon.Error);
            }
            // The comment is loaded before deletion so that its id and `blogid` are still
            // available for the success message and the link back to the post.
            lb_comment comment = Service.Comment.Get(Provider, id.Value);
            if (comment == null)
            {
                return base.Message("无法删除该评论", "无法删除该评论,该评论不存在或者已经被删除.", MessageIcon.Error);
            }
            Service.Comment.Delete(Provider, id.Value);
            // ".\*blog.\*" matches `blog_side_list` and `index_blog_list`, and ".\*comment.\*"
            // matches `comment_side_list`. Any other key containing blog, cate or comment goes
            // too.
            ObjectCache.RegexRemove(".*blog.*");
            ObjectCache.RegexRemove(".*cate.*");
            ObjectCache.RegexRemove(".*comment.*");
            return base.Message("删除评论成功.", string.Format("恭喜,您成功删除了ID为{0}的评论.", comment.id), new { controller = "blog", action = "view", id = comment.blogid }, "返回查看", MessageIcon.Message);
        }

        /// <summary>
        /// Validates the form, checks the code cookie, settles who is commenting, builds the stored
        /// text and inserts it. Any failing step returns a message page and nothing is inserted.
        /// The code cookie is expired before the post lookup and identity checks, so a comment
        /// rejected after that point needs a new code.
        /// </summary>
        public ActionResult CommentPost(int? id)
        {
            id = (id == null) ? 0 : id.Value;
            if (id.Value < 0)
            {
                return base.Message("错误的日志编号", "您提交了一个错误的日志编号.", MessageIcon.Error);
            }
            if (!(base.Membership.Authority as Authority).Comment)
            {
                return base.Message("权限错误", "对不起,您无权发表评论.", MessageIcon.Error);
            }
            bool isuserinfo = false;
            bool ishtml = false;
            string username = base.Request.Form["username"];
            string password = base.Request.Form["password"];
            string checkCode = base.Request.Form["code"];
            string content = base.Request.Form["content"];
            // `bool.TryParse` accepts only "true" or "false" in any letter case. A missing field
            // or a value such as "on" leaves the flag false.
            bool.TryParse(base.Request.Form["userinfo"], out isuserinfo);
            bool.TryParse(base.Request.Form["html"], out ishtml);
            // Each required field fails both when missing and when it holds only whitespace. The
            // trimmed values are written back only after the code check.
            if (string.IsNullOrEmpty(username))
            {
                return base.Message("用户名为空", "您未填写用户名信息.", MessageIcon.Error);
            }
            if (username.Trim().Length < 1)
            {
                return base.Message("用户名为空", "您未填写用户名信息.", MessageIcon.Error);
            }
            if (string.IsNullOrEmpty(checkCode))
            {
                return base.Message("验证码为空", "您未填写验证码.", MessageIcon.Error);
            }
            if (checkCode.Trim().Length < 1)
            {
                return base.Message("验证码为空", "您未填写验证码.", MessageIcon.Error);
            }
            if (string.IsNullOrEmpty(content))
            {
                return base.Message("评论内容为空", "您提交的评论内容为空.", MessageIcon.Error);
            }
            if (content.Trim().Length < 1)
            {
                return base.Message("评论内容为空", "您提交的评论内容为空.", MessageIcon.Error);
            }
            // The submitted code is lowercased and hashed exactly as `CheckCodeResult` did. A
            // match proves it equals the last issued code, ignoring case. A missing cookie is
            // reported as an expired code.
            HttpCookie cookie = base.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (cookie == null)
            {
                return base.Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }
            if (Text.ToMD5(checkCode.ToLower() + WebConfig.PasswordKey) != cookie.Value)
            {
                return base.Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }
            // Once matched, the code is expired: the pending cookie is removed from the response,
            // and a replacement with a past expiry tells the browser to drop it. This stops the
            // same browser from passing the same code twice.
            base.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode");
            base.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode") { Expires = DateTime.Now.AddDays(-1.0) });
            username = username.Trim();
            checkCode = checkCode.Trim();
            lb_blog blog = Service.Blog.Get(Provider, id.Value);
            if (blog == null)
            {
                return base.Message("无法评论该日志", "您评论的日志不存在或者已经被删除.", MessageIcon.Error);
            }
            if (blog.islock)
            {
                return base.Message("无法评论该日志", "该日志禁止评论.", MessageIcon.Error);
            }
            lb_comment comment = new lb_comment();
            comment.blogid = blog.id;
            // When `User.id` is negative and no password is sent, the name must not belong to a
            // registered account. With a password, `Login` must succeed. Otherwise the signed-in
            // user may only comment under their own name.
            if (base.Membership.User.id < 0)
            {
                if (string.IsNullOrEmpty(password))
                {
                    if (base.Membership.CheckUser(username))
                    {
                        return base.Message("您无权使用该用户名.", "该用户名已经被注册,请登陆后使用.", MessageIcon.Error);
                    }
                }
                else if (!base.Membership.Login(username, password.Trim()))
                {
                    return base.Message("用户信息错误", "您提交的用户名或者密码错误,无法登陆.", MessageIcon.Error);
                }
            }
            else if (base.Membership.User.name != username)
            {
                return base.Message("错误的用户名", "您提交的用户名和登陆信息不符.", MessageIcon.Error);
            }
            comment.user = username;
            // `userid` is read after the branch above, so any change a successful `Login` made to
            // `Membership.User` is picked up here.
            comment.userid = base.Membership.User.id;
            comment.title = string.Empty;
            comment.posttime = DateTime.Now;
            comment.mail = string.Empty;
            comment.ismailnew = false;
            comment.ip = Fetch.UserIp;
            // Markup is kept, through `ToSafeHtml`, only when the role may post HTML and the form
            // asked for it; otherwise the text goes through `HtmlEncode`.
            if ((base.Membership.Authority as Authority).PostHtml && ishtml)
            {
                comment.content = content.ToSafeHtml();
            }
            else
            {
                comment.content = content.HtmlEncode();
            }
            // Only positive user ids get the signature block and the mail-on-reply flag.
            // `LoadFull` runs before `userinfo.signature` is read.
            if (base.Membership.User.id > 0)
            {
                if (isuserinfo)
                {
                    base.Membership.LoadFull();
                    comment.content = string.Format("{0}\r\n<div class=\"userinfo\">{1}</div>", comment.content, base.Membership.User.userinfo.signature);
                }
                comment.ismailnew = Text.ToBoolean(base.Request.Form["mailnew"]);
            }
            // The limit is measured on the stored text, after encoding and after the signature is
            // appended, so encoding that lengthens the text counts toward `CommentLength`.
            if (comment.content.Length > (base.Membership.Authority as Authority).CommentLength)
            {
                return base.Message("您的评论内容太长", "您提交的评论内容超过系统的限制.", MessageIcon.Error);
            }
            // `badchars` is a '|'-separated list with empty entries dropped, and each occurrence
            // of each word becomes a single '\*'. With "foo|bar", "foo and bar" becomes "\* and
            // \*". Filtering happens after the length check.
            string[] badchars = Service.Config.Get(Provider).badchars.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder builder = new StringBuilder(comment.content);
            foreach (string badchar in badchars)
            {
                builder.Replace(badchar, "*");
            }
            comment.content = builder.ToString();
            // Roles that need verification insert the comment hidden, and the reply message below
            // says it awaits review.
            comment.isshow = (base.Membership.Authority as Authority).CommentNeedVerify ? false : true;
            Service.Comment.Insert(Provider, comment);
            ObjectCache.RegexRemove(".*blog.*");
            ObjectCache.RegexRemove(".*comment.*");
            if ((base.Membership.Authority as Authority).CommentNeedVerify)
            {
                return base.Message("提交评论成功.", "恭喜您,您的评论提交,请等待管理员审核.", new { controller = "blog", action = "view", id = blog.id.ToString() }, "返回查看结果", MessageIcon.Message);
            }
            return base.Message("提交评论成功.", "恭喜您,您的评论发布成功.", new { controller = "blog", action = "view", id = blog.id.ToString() }, "返回查看结果", MessageIcon.Message);
        }

        /// <summary>
        /// Follows the same sequence as `CommentDelete`, gated by the `Delete` flag, and clears
        /// blog, cate and comment keyed cache entries afterwards.
        /// </summary>
        public ActionResult Delete(int? id)
        {
            id = (id == null) ? 0 : id.Value;
            if (id.Value < 1)
            {
                return base.Message("错误的blog信息", "您请求的blog错误.", MessageIcon.Error);
            }
            if (!(base.Membership.Authority as Authority).Delete)
            {
                return base.Message("您无权进行该操作", "您无权对Blog进行删除动作.", MessageIcon.Error);
            }
            lb_blog blog = Service.Blog.Get(Provider, id.Value);
            if (blog == null)
            {
                return base.Message("无法删除该Blog", "无法删除该Blog,该Blog不存在或者已经被删除.", MessageIcon.Error);
            }
            Service.Blog.Delete(Provider, blog.id);
            ObjectCache.RegexRemove(".*blog.*");
            ObjectCache.RegexRemove(".*cate.*");
            ObjectCache.RegexRemove(".*comment.*");
            return base.Message("删除Blog成功.", string.Format("恭喜,您成功删除了ID为{0}的Blog.", blog.id), new { controller = "blog", action = "index" }, "返回首页", MessageIcon.Message);
        }

        public ActionResult Draft(int? page)
        {
            page = (page == null) ? 1 : page.Value;
            // Lists posts in `BlogState.UnShow` under the current user's name, paged by the blog
            // page size.
            base.ViewData["recordcount"] = Service.Blog.CountFromUser(Provider, base.Membership.User.name.SqlEncode(), BlogState.UnShow);
            base.ViewData.Model = Service.Blog.GetFromUser(Provider, base.Membership.User.name.SqlEncode(), Service.Config.Get(Provider).blogpage, page.Value, BlogState.UnShow);
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            base.ViewData["pagesize"] = Service.Config.Get(Provider).blogpage;
            this.title = string.Format("查看日志草稿箱 - {0}", Service.Config.Get(Provider).title);
            return base.View("list", "blog");
        }

        /// <summary>
        /// Any role with the `Edit` flag may open the form, but only `Super` may open another
        /// user's post. Categories with `isurl` set are left out and the rest are ordered by
        /// `order`. An empty list stops here because `EditPost` rejects any category below 1.
        /// </summary>
        public ActionResult Edit(int? id)
        {
            id = (id == null) ? 0 : id.Value;
            if (!(base.Membership.Authority as Authority).Edit)
            {
                return base.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }
            lb_blog model = Service.Blog.Get(Provider, id.Value);
            if (model == null)
            {
                return base.Message("无法编辑该Blog", "无法编辑,该Blog不存在或者已经被删除.", new { controller = "blog", action = "index" }, "返回首页查看", MessageIcon.Error);
            }
            if (!(base.Membership.Authority as Authority).Super && (model.postuser != base.Membership.User.name))
            {
                return base.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }
            base.ViewData.Model = model;
            IList<lb_category> list = (from c in Service.Category.Get(Provider)
                                       where !c.isurl
                                       orderby c.order
                                       select c).ToList<lb_category>();
            if (list.Count < 1)
            {
                return base.Message("无可用分类", "无可用分类,请先进入后台添加blog分类.", MessageIcon.Error);
            }
            base.ViewData["postcategories"] = list;
            this.title = "编辑日志 - " + model.title;
            return base.View("edit");
        }

        /// <summary>
        /// Repeats `Edit`'s permission and ownership checks on submit, then validates the form and
        /// overwrites the loaded entity before `Update`.
        /// </summary>
        public ActionResult EditPost(int? id)
        {
            string tags;
            id = (id == null) ? 0 : id.Value;
            if (!(base.Membership.Authority as Authority).Edit)
            {
                return base.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }
            lb_blog blog = Service.Blog.Get(Provider, id.Value);
            if (blog == null)
            {
                return base.Message("无法编辑该Blog", "无法编辑,该Blog不存在或者已经被删除.", new { controller = "blog", action = "index" }, "返回首页查看", MessageIcon.Error);
            }
            if (!(base.Membership.Authority as Authority).Super && (blog.postuser != base.Membership.User.name))
            {
                return base.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }
            int category = -1;
            bool istemp = false;
            bool islock = false;
            bool istop = false;
            string title = base.Request.Form["title"];
            string intro = base.Request.Form["intro"];
            string content = base.Request.Form["content"];
            if (base.Request.Form["tags"] == null)
            {
                tags = string.Empty;
            }
            else
            {
                tags = base.Request.Form["tags"];
            }
            string come = base.Request.Form["come"];
            string comeurl = base.Request.Form["comeurl"];
            string url = base.Request.Form["url"];
            string keywords = Text.FormEncode(base.Request.Form["keywords"]);
            string description = Text.FormEncode(base.Request.Form["description"]);
            // `int.TryParse` sets `category` to 0 when the field is missing or not a number,
            // replacing the initial -1. The `category < 1` check below rejects both cases.
            int.TryParse(base.Request.Form["category"], out category);
            bool.TryParse(base.Request.Form["istemp"], out istemp);
            bool.TryParse(base.Request.Form["islock"], out islock);
            bool.TryParse(base.Request.Form["istop"], out istop);
            // Errors are collected as HTML lines, so the message page lists every problem at once
            // rather than only the first.
            string errors = string.Empty;
            if (string.IsNullOrEmpty(title))
            {
                errors = errors + "您提交的标题为空.<br />";
            }
            if (string.IsNullOrEmpty(content))
            {
                errors = errors + "您提交的正文为空.<br />";
            }
            if (string.IsNullOrEmpty(intro))
            {
                errors = errors + "您提交的简介为空.<br />";
            }
            if (string.IsNullOrEmpty(come))
            {
                errors = errors + "文章来源为空.<br />";
            }
            if (string.IsNullOrEmpty(comeurl))
            {
                errors = errors + "来源地址为空.<br />";
            }
            if (category < 1)
            {
                errors = errors + "分类选择错误.<br />";
            }
            if (!string.IsNullOrEmpty(url))
            {
                // An alias is 1 to 150 letters, digits, '\_' or '-'. `\z` anchors the true end, so
                // a trailing newline fails where '$' would let it pass. "my-post_2" passes and "my
                // post" fails.
                if (!Regex.IsMatch(url, "^[a-zA-Z0-9_-]{1,150}\\z", RegexOptions.IgnoreCase))
                {
                    errors = errors + "日志别名格式错误，只能使用字母、数字、-连字符、_下划线,不超过150个字符.<br />";
                }
                // The existence check is skipped while the alias is unchanged, so a post can be
                // saved again with its own alias.
                if ((url != blog.url) && Service.Blog.Exist(Provider, url))
                {
                    errors = errors + "日志别名已经存在，请重新输入.<br />";
                }
            }
            if (!string.IsNullOrEmpty(errors))
            {
                return base.Message("您提交的数据错误", errors, MessageIcon.Error);
            }
            blog.categoryid = category;
            // Source name and source URL are HTML-encoded; title, intro and content are assigned
            // as submitted.
            blog.come = Text.HtmlEncode(come);
            blog.comeurl = Text.HtmlEncode(comeurl);
            blog.content = content;
            blog.intro = intro;
            blog.isedit = false;
            blog.islock = islock;
            // A checked `istemp` saves the post with `isshow` false, keeping it out of visible
            // lists.
            blog.isshow = !istemp;
            blog.istop = istop;
            blog.isedit = true;
            blog.edituser = base.Membership.User.name;
            blog.edittime = DateTime.Now;
            blog.tags = tags;
            blog.title = title;
            blog.keywords = keywords;
            blog.description = description;
            // An empty or missing alias stores `url` as an empty string with `isurl` false.
            blog.isurl = !string.IsNullOrEmpty(url);
            blog.url = string.IsNullOrEmpty(url) ? string.Empty : url;
            Service.Blog.Update(Provider, blog);
            ObjectCache.RegexRemove(".*blog.*");
            ObjectCache.RegexRemove(".*cate.*");
            return base.Message("修改Blog成功.", "恭喜您,您修改的Blog提交成功..", new { controller = "blog", action = "view", id = blog.id.ToString() }, "返回查看结果", MessageIcon.Message);
        }

        public ActionResult File(int? id)
        {
            if (!id.HasValue)
            {
                return base.Message("错误的文件信息", "无法找到指定的文件.", MessageIcon.Error);
            }
            // A missing id returns a message page; otherwise lookup and output are left to
            // `ResponseFile`.
            return this.ResponseFile(id.Value);
        }

        public ActionResult Index(int? page)
        {
            return this.List(null, null, page);
        }

        public ActionResult Info()
        {
            return base.Json(new { url = "http://blogsite.example/info.xml" });
        }

        /// <summary>
        /// Turns query parameters into a redirect, copying only values that were supplied; a
        /// missing action name becomes index. For example, action "list" with category 3 and page 2
        /// redirects to list with just those two route values.
        /// </summary>
        public ActionResult Jump(string actionName, int? category, int? page, int? id, string url, string q)
        {
            if (string.IsNullOrEmpty(actionName))
            {
                actionName = "index";
            }
            RouteValueDictionary values = new RouteValueDictionary();
            if (category.HasValue)
            {
                values.Add("category", category.Value);
            }
            if (page.HasValue)
            {
                values.Add("page", page.Value);
            }
            if (id.HasValue)
            {
                values.Add("id", id.Value);
            }
            if (!string.IsNullOrEmpty(q))
            {
                values.Add("q", q);
            }
            if (!string.IsNullOrEmpty(url))
            {
                values.Add("url", url);
            }
            return base.RedirectToAction(actionName, values);
        }

        public ActionResult Js(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                path = "common";
            }
            // Only letters and digits pass, so `path` cannot hold separators or dots and names a
            // file directly in the skin's js folder. Anything else throws.
            if (!Regex.IsMatch(path, "^[A-Za-z0-9]+$"))
            {
                throw new NotSupportedException("不支持特殊字符的文件!");
            }
            // Scripts are cached per name under "js_" plus `path`. An empty cached string counts
            // as a miss, so the file is read again.
            string key = string.Format("js_{0}", path);
            string cache = ObjectCache.Get(key) as string;
            if (string.IsNullOrEmpty(cache))
            {
                // `Url.Content` turns the app-relative skin folder into a URL path, which replaces
                // every `{$skinpath}` placeholder in the script. `path` "common" reads
                // `js/common.js` under the configured skin.
                string skinUrl = base.Url.Content(("~/skins/" + Service.Config.Get(Provider).skinpath) + "/");
                string jsUrl = skinUrl + "js/" + path + ".js";
                string jsFile = base.Server.MapPath(jsUrl);
                StringBuilder builder = null;
                // `FileShare.ReadWrite` lets the read go ahead while another handle has the file
                // open for writing.
                using (FileStream stream = new FileStream(jsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    StreamReader reader = new StreamReader(stream);
                    builder = new StringBuilder(reader.ReadToEnd());
                }
                builder.Replace("{$skinpath}", skinUrl);
                cache = builder.ToString();
                ObjectCache.Insert(key, cache);
            }
            return new ContentResult { Content = cache, ContentType = "text/javascript" };
        }

        /// <summary>
        /// Each of the three calendar overloads builds a start date and an end one year, month or
        /// day later, then hands both to the `DateTime` overload.
        /// </summary>
        [NonAction]
        private void FillArchive(int year, int page)
        {
            DateTime startTime = new DateTime(year, 1, 1);
            DateTime endTime = startTime.AddYears(1);
            this.FillArchive(startTime, endTime, page);
        }

        [NonAction]
        private void FillArchive(int year, int month, int page)
        {
            DateTime startTime = new DateTime(year, month, 1);
            DateTime endTime = startTime.AddMonths(1);
            this.FillArchive(startTime, endTime, page);
        }

        [NonAction]
        private void FillArchive(int year, int month, int day, int page)
        {
            DateTime startTime = new DateTime(year, month, day);
            DateTime endTime = startTime.AddDays(1.0);
            this.FillArchive(startTime, endTime, page);
        }

        [NonAction]
        private void FillArchive(DateTime startTime, DateTime endTime, int page)
        {
            // An empty period throws so that `Archive` can show a message. The period start
            // becomes `selectdate`, and its year and month pick the calendar data.
            int count = Service.Blog.CountFromDateTime(Provider, startTime, endTime, BlogState.Show);
            if (count < 1)
            {
                throw new Exception("你提交的时间段没有日志.");
            }
            base.ViewData["recordcount"] = count;
            base.ViewData.Model = Service.Blog.Get(Provider, startTime, endTime, Service.Config.Get(Provider).blogpage, page, BlogState.Show);
            base.ViewData["selectdate"] = startTime;
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, startTime.Year, startTime.Month);
        }

        public ActionResult Link()
        {
            this.title = Service.Config.Get(Provider).title + " - 友情链接";
            // Every visible link is shown, unlike the sidebar list built in the constructor, which
            // also needs `isindex`.
            base.ViewData.Model = (from f in Service.FriendLink.Get(Provider)
                                   where f.isshow
                                   select f).ToList<lb_friendlink>();
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            return base.View("link", "blog");
        }

        public ActionResult LinkPost()
        {
            string linkname = base.Request.Form["linkname"];
            string linkurl = base.Request.Form["linkurl"];
            string linkimage = base.Request.Form["linkimage"];
            string code = base.Request.Form["code"];
            // Missing fields become empty strings and the rest are trimmed, so a name, URL or code
            // made only of whitespace fails the checks below.
            linkname = (linkname == null) ? string.Empty : linkname.Trim();
            linkurl = (linkurl == null) ? string.Empty : linkurl.Trim();
            linkimage = (linkimage == null) ? string.Empty : linkimage.Trim();
            code = (code == null) ? string.Empty : code.Trim();
            if (string.IsNullOrEmpty(linkname) || string.IsNullOrEmpty(linkurl))
            {
                return base.Message("数据输入不完整", "连接名或者链接地址为空,请重新填写.", MessageIcon.Error);
            }
            if (string.IsNullOrEmpty(code))
            {
                return base.Message("未输入验证码", "请输入验证码.", MessageIcon.Error);
            }
            // Uses the same code check and cookie expiry as `CommentPost`: lowercase, hash with
            // `PasswordKey`, compare, then expire.
            HttpCookie cookie = base.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (cookie == null)
            {
                return base.Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }
            if (Text.ToMD5(code.ToLower() + WebConfig.PasswordKey) != cookie.Value)
            {
                return base.Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }
            base.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode");
            base.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode") { Expires = DateTime.Now.AddDays(-1.0) });
            // New links are inserted hidden, with the name reused as `intro` and `isimg` false,
            // matching the reply that says an administrator must review them.
            lb_friendlink entity = new lb_friendlink();
            entity.name = linkname;
            entity.url = linkurl;
            entity.image = linkimage;
            entity.intro = linkname;
            entity.isimg = false;
            entity.isshow = false;
            Service.FriendLink.Insert(Provider, entity);
            return base.Message("申请提交成功", "恭喜,您的申请成功提交,请耐心等待管理员审核.", new { controller = "blog", action = "link" }, "返回", MessageIcon.Message);
        }

        /// <summary>
        /// Shared by `Index` and `CategoryList`. A `showurl` alias that matches a category replaces
        /// the category id; an unmatched alias leaves the id as given. Page numbers below 1 are
        /// clamped to 1, and a category below 1 lists all posts.
        /// </summary>
        [ActionName("list"), AcceptVerbs(HttpVerbs.Get)]
        public ActionResult List(int? category, string url, int? page)
        {
            lb_category urlCategory;
            category = (category == null) ? 0 : category.Value;
            page = (page == null) ? 1 : page.Value;
            if (page.Value < 1)
            {
                page = 1;
            }
            if (!string.IsNullOrEmpty(url))
            {
                urlCategory = Service.Category.Get(Provider).FirstOrDefault<lb_category>(e => e.showurl == url);
                if (urlCategory != null)
                {
                    category = urlCategory.id;
                }
            }
            if (category.Value < 1)
            {
                base.ViewData["recordcount"] = Service.Blog.Count(Provider);
                // Only the first page of the all-posts list is cached, under `index_blog_list`;
                // later pages always query Service.
                if (page.Value == 1)
                {
                    CacheItem<IList<lb_blog>> item = ObjectCache.GetItem<IList<lb_blog>>("index_blog_list");
                    if (item == null)
                    {
                        item = new CacheItem<IList<lb_blog>>();
                        item.Key = "index_blog_list";
                        item.Object = Service.Blog.Get(Provider, Service.Config.Get(Provider).blogpage, page.Value, BlogState.Show);
                        ObjectCache.Insert<IList<lb_blog>>(item);
                    }
                    base.ViewData.Model = item.Object;
                }
                else
                {
                    base.ViewData.Model = Service.Blog.Get(Provider, Service.Config.Get(Provider).blogpage, page.Value, BlogState.Show);
                }
            }
            else
            {
                // A category listing counts and fetches by category id, paged by the blog page
                // size.
                base.ViewData["recordcount"] = Service.Blog.Count(Provider, category.Value);
                base.ViewData.Model = Service.Blog.Get(Provider, category.Value, Service.Config.Get(Provider).blogpage, page.Value, BlogState.Show);
            }
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            base.ViewData["pagesize"] = Service.Config.Get(Provider).blogpage;
            this.title = string.Format("{0} - {1}", Service.Config.Get(Provider).title, Service.Config.Get(Provider).intro);
            return base.View("list", "blog");
        }

        /// <summary>
        /// Uses the same fields and validation as `EditPost`, except that any alias already in use
        /// is rejected, since there is no existing post to compare against.
        /// </summary>
        public ActionResult Post()
        {
            if (!(base.Membership.Authority as Authority).Post)
            {
                return base.Message("您无权进行该操作", "对不起,您无权进行该操作.", MessageIcon.Error);
            }
            int category = -1;
            bool istemp = false;
            bool islock = false;
            bool istop = false;
            string title = base.Request.Form["title"];
            string intro = base.Request.Form["intro"];
            string content = base.Request.Form["content"];
            string tags = (base.Request.Form["tags"] == null) ? string.Empty : base.Request.Form["tags"];
            string come = base.Request.Form["come"];
            string comeurl = base.Request.Form["comeurl"];
            string url = base.Request.Form["url"];
            string keywords = Text.FormEncode(base.Request.Form["keywords"]);
            string description = Text.FormEncode(base.Request.Form["description"]);
            int.TryParse(base.Request.Form["category"], out category);
            bool.TryParse(base.Request.Form["istemp"], out istemp);
            bool.TryParse(base.Request.Form["islock"], out islock);
            bool.TryParse(base.Request.Form["istop"], out istop);
            string errors = string.Empty;
            if (string.IsNullOrEmpty(title))
            {
                errors = errors + "您提交的标题为空.<br />";
            }
            if (string.IsNullOrEmpty(content))
            {
                errors = errors + "您提交的正文为空.<br />";
            }
            if (string.IsNullOrEmpty(intro))
            {
                errors = errors + "您提交的简介为空.<br />";
            }
            if (string.IsNullOrEmpty(come))
            {
                errors = errors + "文章来源为空.<br />";
            }
            if (string.IsNullOrEmpty(comeurl))
            {
                errors = errors + "来源地址为空.<br />";
            }
            if (category < 1)
            {
                errors = errors + "分类选择错误.<br />";
            }
            if (!string.IsNullOrEmpty(url))
            {
                if (!Regex.IsMatch(url, "^[a-zA-Z0-9_-]{1,150}\\z", RegexOptions.IgnoreCase))
                {
                    errors = errors + "日志别名格式错误，只能使用字母、数字、-连字符、_下划线,不超过150个字符.<br />";
                }
                if (Service.Blog.Exist(Provider, url))
                {
                    errors = errors + "日志别名已经存在，请重新输入.<br />";
                }
            }
            if (!string.IsNullOrEmpty(errors))
            {
                return base.Message("您提交的数据错误", errors, MessageIcon.Error);
            }
            lb_blog entity = new lb_blog();
            entity.categoryid = category;
            entity.come = Text.HtmlEncode(come);
            entity.comeurl = Text.HtmlEncode(comeurl);
            entity.content = content;
            entity.intro = intro;
            entity.isedit = false;
            entity.islock = islock;
            entity.isshow = !istemp;
            entity.istop = istop;
            entity.postuser = base.Membership.User.name;
            entity.tags = tags;
            entity.title = title;
            // `mails` starts with the author's id followed by '|', so id 5 gives "5|".
            entity.mails = base.Membership.User.id + "|";
            entity.isurl = !string.IsNullOrEmpty(url);
            entity.url = string.IsNullOrEmpty(url) ? string.Empty : url;
            entity.keywords = keywords;
            entity.description = description;
            Service.Blog.Insert(Provider, entity);
            ObjectCache.RegexRemove(".*blog.*");
            // After `Insert`, blog-keyed cache entries and the calendar entry for the year and
            // month of `entity.posttime` are dropped.
            CalendarCache.Delete(entity.posttime.Year, entity.posttime.Month);
            return base.Message("撰写新Blog成功.", "恭喜您,您撰写的新的Blog成功.", new { controller = "blog", action = "index" }, "返回首页查看", MessageIcon.Message);
        }

        public ActionResult Rss(int? category, int? page)
        {
            // A missing category becomes -1 and a missing page becomes 1, both passed to
            // `FeedResult`. `Rss` keeps the default `Type`, while `Atom` below sets
            // `FeedType.Atom`.
            category = (category == null) ? -1 : category.Value;
            page = (page == null) ? 1 : page.Value;
            FeedResult result = new FeedResult(Provider);
            result.CategoryID = category.Value;
            result.Page = page.Value;
            return result;
        }

        public ActionResult Atom(int? category, int? page)
        {
            category = (category == null) ? -1 : category.Value;
            page = (page == null) ? 1 : page.Value;
            FeedResult result = new FeedResult(Provider);
            result.Type = FeedType.Atom;
            result.CategoryID = category.Value;
            result.Page = page.Value;
            return result;
        }

        public ActionResult Search(string q, int? page)
        {
            // Empty keywords are rejected before any query. A search with no hits returns a
            // warning page rather than an empty list.
            if (string.IsNullOrEmpty(q))
            {
                return base.Message("关键字为空", "搜索关键字不能为空.", MessageIcon.Error);
            }
            page = (page == null) ? 1 : page.Value;
            base.ViewData["recordcount"] = Service.Blog.CountFromSearchTitle(Provider, q, BlogState.Show);
            IList<lb_blog> source = Service.Blog.SearchTitle(Provider, q, Service.Config.Get(Provider).blogpage, page.Value, BlogState.Show);
            if (source.Count <= 0)
            {
                return base.Message("查询错误", "查询结果为空.", MessageIcon.Warning);
            }
            base.ViewData.Model = source;
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            base.ViewData["pagesize"] = Service.Config.Get(Provider).blogpage;
            this.title = string.Format("搜索关键字:{0} - {1}", q, Service.Config.Get(Provider).title);
            return base.View("list", "blog");
        }

        public ActionResult SubTags(int? num)
        {
            // Defaults to the 20 hottest tags, and always asks for page 1.
            num = (num == null) ? 20 : num.Value;
            IList<lb_tag> tags = Service.Tag.GetOrderByHot(Provider, num.Value, 1);
            base.ViewData.Model = tags;
            return base.View("subtags");
        }

        public ActionResult Tag(string q, int? page)
        {
            page = (page == null) ? 1 : page.Value;
            // `q` is passed on without checks; no matching posts gives an error page.
            base.ViewData["recordcount"] = Service.Blog.CountFromSearchTags(Provider, q, BlogState.Show);
            IList<lb_blog> source = Service.Blog.SearchTags(Provider, q, Service.Config.Get(Provider).blogpage, page.Value, BlogState.Show);
            if (source.Count <= 0)
            {
                return base.Message("系统信息", "没有与该Tag相关的日志.", MessageIcon.Error);
            }
            base.ViewData.Model = source;
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            base.ViewData["pagesize"] = Service.Config.Get(Provider).blogpage;
            this.title = string.Format("查看Tag:{0}的日志 - {1}", q, Service.Config.Get(Provider).title);
            return base.View("list", "blog");
        }

        public ActionResult Tags(int? page)
        {
            page = (page == null) ? 1 : page.Value;
            // Tag pages hold 100 tags, and `pagesize` is set to match so the pager counts pages of
            // 100.
            int hot = 100;
            base.ViewData.Model = Service.Tag.GetOrderByHot(Provider, hot, page.Value);
            base.ViewData["pagesize"] = hot;
            base.ViewData["recordcount"] = Service.Tag.Count(Provider);
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            this.title = string.Format("按Tag浏览 - {0}", Service.Config.Get(Provider).title);
            return base.View("tags", "blog");
        }

        public ActionResult TrackBack(int? id)
        {
            id = (id == null) ? 0 : id.Value;
            // Sending a trackback needs the `Track` flag, while viewing through `Track` below has
            // no check. A missing id becomes 0 and is passed to `TrackResponseResult`.
            if (!(base.Membership.Authority as Authority).Track)
            {
                return base.Message("权限错误", "对不起,您无权引用该文章.", MessageIcon.Error);
            }
            TrackResponseResult result = new TrackResponseResult(id.Value, TrackType.Post);
            result.Provider = Provider;
            return result;
        }

        public ActionResult Track(int? id)
        {
            id = (id == null) ? 0 : id.Value;
            TrackResponseResult result = new TrackResponseResult(id.Value, TrackType.View);
            result.Provider = Provider;
            return result;
        }

        public ActionResult TrackBackXSL()
        {
            TrackXSLResult result = new TrackXSLResult("/blog/trackback.xsl");
            result.Provider = Provider;
            return result;
        }

        public ActionResult UrlView(string url, int? page)
        {
            // An empty alias returns to the index; otherwise the post is looked up by alias, and a
            // null result is handled in `ViewBlogEntity`.
            if (string.IsNullOrEmpty(url))
            {
                return base.Message("参数错误", "日志entityname不能为空.", new RouteValueDictionary(new { controller = "blog", action = "index" }), "返回首页", MessageIcon.Error);
            }
            lb_blog blog = Service.Blog.Get(Provider, url);
            page = (page == null) ? 1 : page.Value;
            return this.ViewBlogEntity(blog, page.Value);
        }

        public ActionResult View(int? id, int? page)
        {
            if (!id.HasValue)
            {
                // A missing id throws instead of returning a message page like the other actions.
                throw new ArgumentNullException("blogid");
            }
            page = (page == null) ? 1 : page.Value;
            lb_blog blog = Service.Blog.Get(Provider, id.Value);
            return this.ViewBlogEntity(blog, page.Value);
        }

        [NonAction]
        public ActionResult ViewBlogEntity(lb_blog blog, int page)
        {
            if (blog == null)
            {
                return base.Message("获取日志数据错误", "无法获取该日志数据,该日志不存在或者已经被删除", new RouteValueDictionary(new { controller = "blog", action = "index" }), "返回首页", MessageIcon.Error);
            }
            // A post with `isshow` false is shown only to the user whose name equals `postuser`.
            if (!blog.isshow && (blog.postuser != base.Membership.User.name))
            {
                return base.Message("您无权查看该日志", "对不起,您无权查看该日志.", MessageIcon.Error);
            }
            base.ViewData.Model = blog;
            // Comments are queried only when `commentnum` is positive. Otherwise an empty list and
            // a count of 0 fill the same keys without a query.
            if (blog.commentnum > 0)
            {
                base.ViewData["blogcomments"] = Service.Comment.Get(Provider, blog.id, Service.Config.Get(Provider).commentpage, page, CommentState.Show);
                base.ViewData["recordcount"] = Service.Comment.Count(Provider, blog.id, CommentState.Show);
            }
            else
            {
                base.ViewData["blogcomments"] = new List<lb_comment>();
                base.ViewData["recordcount"] = 0;
            }
            base.ViewData["aboutblogs"] = Service.Blog.GetAbout(Provider, blog.id);
            base.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            base.ViewData["pagesize"] = Service.Config.Get(Provider).commentpage;
            this.title = blog.title + " - " + Service.Config.Get(Provider).title;
            return base.View("view", "blog");
        }

        public ActionResult Write()
        {
            // Requires the `Post` flag and at least one category without `isurl`, ordered by
            // `order`, the same list that `Edit` builds.
            if (!(base.Membership.Authority as Authority).Post)
            {
                return base.Message("您无权进行该操作", "对不起,您无权进行该操作.", MessageIcon.Error);
            }
            IList<lb_category> list = (from c in Service.Category.Get(Provider)
                                       where !c.isurl
                                       orderby c.order
                                       select c).ToList<lb_category>();
            if (list.Count < 1)
            {
                return base.Message("无可用分类", "无可用分类,请先进入后台添加blog分类.", MessageIcon.Error);
            }
            base.ViewData["postcategories"] = list;
            this.title = "撰写新日志 - " + Service.Config.Get(Provider).title;
            return base.View("write");
        }

        public ActionResult Upload()
        {
            // Always renders the upload view and reports through `uploadmessage`. A request with
            // no form fields shows the form with no message.
            Authority membership = base.Membership.Authority as Authority;
            if (!membership.Upload)
            {
                base.ViewData["uploadmessage"] = "对不起,您无权上传文件.";
            }
            else if (base.Request.Form.Count > 0)
            {
                try
                {
                    lb_config config = Service.Config.Get(Provider);
                    // The effective limit is the smaller of the site and role limits; a site value
                    // of 2048 and a role value of 1024 give 1024.
                    int maxLength = (config.uploadsize > membership.UploadSize) ? membership.UploadSize : config.uploadsize;
                    FileUpload upload = new FileUpload(base.ControllerContext.HttpContext);
                    upload.MaxLength = maxLength;
                    upload.Type = config.uploadfiles;
                    upload.UploadPath = config.uploadpath;
                    upload.Save();
                    lb_file file = new lb_file();
                    file.name = upload.SaveName;
                    file.path = upload.SavePath;
                    file.type = upload.ExtName;
                    file.hits = 0;
                    file.intro = upload.PostName;
                    file.time = DateTime.Now;
                    file = Service.File.InsertAndGet(Provider, file);
                    // Path "up", name "a1" and type "jpg" give "up/a1.jpg".
                    base.ViewData["filename"] = string.Format("{0}/{1}.{2}", file.path, file.name, file.type);
                    base.ViewData["fileid"] = file.id;
                    base.ViewData["fileurl"] = base.Url.Action("file", "blog", new { id = file.id });
                    // `{$backurl}` is left in the text as a placeholder. In the error branch, the
                    // doubled braces in `string.Format` produce the same "{$backurl}" around the
                    // exception message.
                    base.ViewData["uploadmessage"] = "<a href=\"{$backurl}\" title=\"返回继续\">文件上传成功,返回继续操作</a>";
                }
                catch (Exception exception)
                {
                    base.ViewData["uploadmessage"] = string.Format("<a href=\"{{$backurl}}\" title=\"返回重新操作\">文件上传错误,{0}</a>", exception.Message);
                }
            }
            return base.View("upload");
        }
    }
}
