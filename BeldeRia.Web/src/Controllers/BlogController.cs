/*
 * MVC controller for the public blog pages: lists, date archives, single posts with comments,
 * writing, editing and deleting posts, posting and deleting comments, uploads, downloads, feeds,
 * tags, friend links, trackbacks and redirects. The constructor fills the sidebar ViewData that
 * every page uses, taking recent posts and comments from ObjectCache under fixed keys, so each
 * action only adds its own model, record count and title. Write actions check one flag on
 * Membership.Authority and validate form fields. They then save through the Core.Service classes
 * and evict cache entries by key pattern so the cached lists are rebuilt on the next request. Most
 * problems are reported through this.Message pages rather than exceptions. ValidateInput(false)
 * lets HTML post bodies reach the actions.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

using BeldeRia.Core;
using BeldeRia.Core.Cache;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Mvc;
using BeldeRia.Core.Service;
using BeldeRia.Core.User;
using BeldeRia.Core.Utils;

#endregion
namespace BeldeRia.Web.Controllers {
    /// <summary>
    /// Blog控制器.
    /// </summary>
    [ValidateInput(false)]
    [HandleBlogError]
    public class BlogController : BlogBaseController {
        #region 构造函数
        /// <summary>
        /// 初始化<see cref="BlogController"/>的新实例.
        /// </summary>
        public BlogController()
            : base() {
            // The ten newest shown posts are cached under "blog_side_list" and built only when
            // missing. The key contains "blog", so every RegexRemove(".*blog.*") after posting,
            // editing or deleting clears it.
            CacheItem<IList<lb_blog>> sideBlog1 = ObjectCache.GetItem<IList<lb_blog>>("blog_side_list");
            if (sideBlog1 == null) {
                sideBlog1 = new CacheItem<IList<lb_blog>> ();
                sideBlog1.Key = "blog_side_list";
                sideBlog1.Object = BeldeRia.Core.Service.Blog.Get(Provider, 10, 1, BlogState.Show);
                ObjectCache.Insert(sideBlog1);
            }
            // The ten newest shown comments are cached under "comment_side_list"; they are cleared
            // by the ".*comment.*" evictions in CommentPost, Delete and CommentDelete.
            CacheItem<IList<lb_comment>> sideComment1 = ObjectCache.GetItem<IList<lb_comment>>("comment_side_list");
            if (sideComment1 == null) {
                sideComment1 = new CacheItem<IList<lb_comment>> ();
                sideComment1.Key = "comment_side_list";
                sideComment1.Object = BeldeRia.Core.Service.Comment.Get(Provider, 10, 1, CommentState.Show);
                ObjectCache.Insert(sideComment1);
            }
            // The sidebar shows only links that are both shown and marked for the index; the Link
            // page shows every shown link.
            this.ViewData["friendlinks"] = BeldeRia.Core.Service.FriendLink.Get(Provider).Where((lb_friendlink f) => { return f.isshow && f.isindex; }).ToList();
            this.ViewData["sideblogs"] = sideBlog1.Object;
            this.ViewData["sidecomments"] = sideComment1.Object;
            this.ViewData["sidearchive"] = BeldeRia.Core.Service.Archive.Get(Provider);
            // Default calendar state; FillArchive replaces selectdate with the start of the
            // archived range.
            this.ViewData["selectdate"] = DateTime.Now;
            this.ViewData["linkdate"] = new List<DateTime>();
            this.ViewData["loginuser"] = this.Membership.User;
            this.ViewData["authority"] = this.Membership.Authority;
            // Default page sizes for the pager. List actions set pagesize again, and View replaces
            // it with the comment page size.
            this.ViewData["pagesize"] = BeldeRia.Core.Service.Config.Get(Provider).blogpage;
            this.ViewData["commentpagesize"] = BeldeRia.Core.Service.Config.Get(Provider).commentpage;
        }
        #endregion
        #region 基本操作
        /// <summary>
        /// 默认Action.
        /// </summary>
        public ActionResult Index(int? page) {
            // A null category means all categories.
            return this.List(null, page);
        }
        /// <summary>
        /// 列出blog.
        /// </summary>
        public ActionResult List(int? category, int? page) {
            // A missing category becomes 0, meaning all posts, and a missing or non-positive page
            // becomes 1.
            category = category.HasValue ? category.Value : 0;
            page = page.HasValue ? page.Value : 1;

            if (page.Value < 1) {
                page = 1;
            }
            // Only page 1 of the all-posts list is cached, under "index_blog_list". Other pages
            // and category lists query every time; for example, page 3 with blogpage 10 calls
            // Blog.Get(Provider, 10, 3, Show).
            if (category.Value < 1) {
                // The pager reads recordcount together with pagesize to work out the page count.
                this.ViewData["recordcount"] = BeldeRia.Core.Service.Blog.Count(Provider);

                if (page.Value == 1) {
                    CacheItem<IList<lb_blog>> indexBlogs = ObjectCache.GetItem<IList<lb_blog>>("index_blog_list");
                    if (indexBlogs == null) {
                        indexBlogs = new CacheItem<IList<lb_blog>>();
                        indexBlogs.Key = "index_blog_list";
                        indexBlogs.Object = BeldeRia.Core.Service.Blog.Get(Provider, BeldeRia.Core.Service.Config.Get(Provider).blogpage, page.Value,  BlogState.Show);
                        ObjectCache.Insert(indexBlogs);
                    }
                    this.ViewData.Model = indexBlogs.Object;
                }
                else {
                    this.ViewData.Model = BeldeRia.Core.Service.Blog.Get(Provider, BeldeRia.Core.Service.Config.Get(Provider).blogpage, page.Value,  BlogState.Show);
                }
            }
            else {
                this.ViewData["recordcount"] = BeldeRia.Core.Service.Blog.Count(Provider, category.Value);
                this.ViewData.Model = BeldeRia.Core.Service.Blog.Get(Provider, category.Value, BeldeRia.Core.Service.Config.Get(Provider).blogpage, page.Value,  BlogState.Show);
            }

            // The calendar always shows the current month on list pages.
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            this.ViewData["pagesize"] = BeldeRia.Core.Service.Config.Get(Provider).blogpage;
            this.title = string.Format("{0} - {1}", BeldeRia.Core.Service.Config.Get(Provider).title, BeldeRia.Core.Service.Config.Get(Provider).intro);

            return this.View("list", "blog");
        }
        /// <summary>
        /// 查看某年某月,天的日志.
        /// </summary>
        public ActionResult Archive(int? year, int? month, int? day, int? page) {
            // Missing values default to the current year, month 0, day 0 and page 1. Month below 1
            // archives the whole year, day below 1 archives the month, and otherwise a single day
            // is archived. For example, month 3 and day 0 covers the first of March up to the
            // first of April.
            year = year.HasValue ? year.Value : DateTime.Now.Year;
            month = month.HasValue ? month.Value : 0;
            page = page.HasValue ? page.Value : 1;
            day = day.HasValue ? day.Value : 0;

            // Out-of-range dates such as month 13 make the DateTime constructor throw, and
            // FillArchive throws for an empty range. Both are caught here and shown as a message
            // linking back to the index.
            try {
                if (month.Value < 1) {
                    this.FillArchive(year.Value, page.Value);
                }
                else if (day.Value < 1) {
                    this.FillArchive(year.Value, month.Value, page.Value);
                }
                else {
                    this.FillArchive(year.Value, month.Value, day.Value, page.Value);
                }
            }
            catch (Exception ex) {
                return this.Message("获取日志数据错误", ex.Message, new RouteValueDictionary(new { blog = "index" }), "返回首页", MessageIcon.Error);
            }

            this.title = "查看日志存档 - " + BeldeRia.Core.Service.Config.Get(Provider).title;

            return this.View("list", "blog");
        }
        /// <summary>
        /// 查看一篇blog.
        /// </summary>
        public ActionResult View(int? id, int? page) {
            // A missing id throws instead of returning a message page.
            if (!id.HasValue) {
                throw new ArgumentNullException("blogid");
            }
            lb_blog blog;

            page = page.HasValue ? page.Value : 1;
            blog = BeldeRia.Core.Service.Blog.Get(Provider, id.Value);
            if (blog == null) {
                return this.Message("获取日志数据错误", "无法获取该日志数据,该日志不存在或者已经被删除", new RouteValueDictionary(new { blog = "index" }), "返回首页", MessageIcon.Error);
            }
            // A hidden post, such as a draft, can be seen only by the user whose name matches its
            // postuser.
            if (!blog.isshow && blog.postuser != this.Membership.User.name) {
                return this.Message("您无权查看该日志", "对不起,您无权查看该日志.", MessageIcon.Error);
            }

            this.ViewData.Model = blog;
            // Comments are queried only when the post's comment counter is positive; otherwise the
            // view gets an empty list and a count of 0.
            if (blog.commentnum > 0) {
                this.ViewData["blogcomments"] = BeldeRia.Core.Service.Comment.Get(Provider, blog.id, BeldeRia.Core.Service.Config.Get(Provider).commentpage, page.Value, CommentState.Show);
                this.ViewData["recordcount"] = BeldeRia.Core.Service.Comment.Count(Provider, blog.id, CommentState.Show);
            }
            else {
                this.ViewData["blogcomments"] = new List<lb_comment>();
                this.ViewData["recordcount"] = 0;

            }
            this.ViewData["aboutblogs"] = BeldeRia.Core.Service.Blog.GetAbout(Provider, blog.id);
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            // This page's pager walks the comments, so pagesize is set to the comment page size.
            this.ViewData["pagesize"] = BeldeRia.Core.Service.Config.Get(Provider).commentpage;
            this.title = blog.title + " - " + BeldeRia.Core.Service.Config.Get(Provider).title;
            
            return this.View("view", "blog");
        }
        /// <summary>
        /// 撰写新log.
        /// </summary>
        public ActionResult Write() {
            // Needs the Post right; the other write actions likewise read Membership.Authority as
            // the Core Authority type.
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Post) {
                return this.Message("您无权进行该操作", "对不起,您无权进行该操作.", MessageIcon.Error);
            }
            // Only categories not marked isurl can receive posts, in their configured order, and
            // at least one must exist before the form is shown.
            IList<lb_category> postcates = BeldeRia.Core.Service.Category.Get(Provider).Where((lb_category c) => { return !c.isurl; }).OrderBy((lb_category c) => { return c.order; }).ToList();

            if (postcates.Count < 1) {
                return this.Message("无可用分类", "无可用分类,请先进入后台添加blog分类.", MessageIcon.Error);
            }

            this.ViewData["postcategories"] = postcates;
            this.title = "撰写新日志 - " + BeldeRia.Core.Service.Config.Get(Provider).title;

            return this.View("write");
        }

        /// <summary>
        /// 上传文件.
        /// </summary>
        public ActionResult Upload() {
            // A GET with no form fields just renders the upload view. A form post saves the file,
            // records it and puts its path, id and download URL into ViewData for the view.
            BeldeRia.Core.User.Authority a = this.Membership.Authority as BeldeRia.Core.User.Authority;
            if (!a.Upload) {
                this.ViewData["uploadmessage"] = "对不起,您无权上传文件.";
            }
            else {
                if (this.Request.Form.Count > 0) {

                    try {
                        lb_config config = BeldeRia.Core.Service.Config.Get(Provider);
                        // The effective limit is the smaller of the site and user limits; for
                        // example, a config of 500 and a user limit of 200 gives 200. It is passed
                        // to FileUpload as it is.
                        int maxlength = config.uploadsize > a.UploadSize ? a.UploadSize : config.uploadsize;

                        FileUpload upload = new FileUpload(this.ControllerContext.HttpContext);
                        upload.MaxLength = maxlength;
                        upload.Type = config.uploadfiles;
                        upload.UploadPath = config.uploadpath;
                        upload.Save();

                        lb_file f = new lb_file();
                        f.name = upload.SaveName;
                        f.path = upload.SavePath;
                        f.type = upload.ExtName;
                        f.hits = 0;
                        f.intro = upload.PostName;
                        f.time = DateTime.Now;
                        // InsertAndGet returns the stored row, so its id can be used in the
                        // download URL below.
                        f = BeldeRia.Core.Service.File.InsertAndGet(Provider, f);

                        // Shown as "path/name.ext", built from the saved path, saved name and
                        // extension.
                        this.ViewData["filename"] = string.Format("{0}/{1}.{2}", f.path, f.name, f.type);
                        this.ViewData["fileid"] = f.id;
                        this.ViewData["fileurl"] = this.Url.Action("file", "blog", new { id = f.id });
                        // "{$backurl}" is a literal placeholder left for the view. At 815 the
                        // doubled braces escape string.Format, so that message contains the same
                        // placeholder.
                        this.ViewData["uploadmessage"] = "<a href=\"{$backurl}\" title=\"返回继续\">文件上传成功,返回继续操作</a>";
                    }
                    catch (Exception ex) {
                        this.ViewData["uploadmessage"] = string.Format("<a href=\"{{$backurl}}\" title=\"返回重新操作\">文件上传错误,{0}</a>", ex.Message);
                    }
                }
            }
            return this.View("upload");
        }
        /// <summary>
        /// 发表新的blog.
        /// </summary>
        public ActionResult Post() {
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Post) {
                return this.Message("您无权进行该操作", "对不起,您无权进行该操作.", MessageIcon.Error);
            }

            int category = -1;
            string title, intro, content, tags, come, comeurl, errorchast="";
            bool islock = false, istemp = false, istop = false;

            title = this.Request.Form["title"];
            intro = this.Request.Form["intro"];
            content = this.Request.Form["content"];
            // An absent tags field becomes an empty string; every other field is checked below.
            tags = this.Request.Form["tags"] == null ? string.Empty : this.Request.Form["tags"];
            come = this.Request.Form["come"];
            comeurl = this.Request.Form["comeurl"];
            // A failed TryParse leaves category at 0, which fails the category check below; the
            // flags fall back to false.
            int.TryParse(this.Request.Form["category"], out category);
            bool.TryParse(this.Request.Form["istemp"], out istemp);
            bool.TryParse(this.Request.Form["islock"], out islock);
            bool.TryParse(this.Request.Form["istop"], out istop);

            // Errors are collected so that one message lists every problem, each followed by <br
            // />.
            if (string.IsNullOrEmpty(title)) {
                errorchast += "您提交的标题为空.<br />";
            }
            if (string.IsNullOrEmpty(content)) {
                errorchast += "您提交的正文为空.<br />";
            }
            if (string.IsNullOrEmpty(intro)) {
                errorchast += "您提交的简介为空.<br />";
            }
            if (string.IsNullOrEmpty(come)) {
                errorchast += "文章来源为空.<br />";
            }
            if (string.IsNullOrEmpty(comeurl)) {
                errorchast += "来源地址为空.<br />";
            }
            if (category < 1) {
                errorchast += "分类选择错误.<br />";
            }
            if (!string.IsNullOrEmpty(errorchast)) {
                return this.Message("您提交的数据错误", errorchast, MessageIcon.Error);
            }

            lb_blog blog = new lb_blog();
            blog.categoryid = category;
            // Source name and source URL are HTML-encoded, while title, intro and content are
            // stored exactly as submitted.
            blog.come = Text.HtmlEncode(come);
            blog.comeurl = Text.HtmlEncode(comeurl);
            blog.content = content;
            blog.intro = intro;
            blog.isedit = false;
            blog.islock = islock;
            // Checking istemp saves the post hidden, as a draft, and it then appears in Draft.
            blog.isshow = !istemp;
            blog.istop = istop;
            blog.postuser = this.Membership.User.name;
            blog.tags = tags;
            blog.title = title;
            // The mails field gets the author's user id followed by "|", for example "5|".
            blog.mails = string.Concat(this.Membership.User.id, "|");
            BeldeRia.Core.Service.Blog.Insert(Provider,blog);
            // Evicts every cached object with "blog" in its key, plus the calendar for the post's
            // month, so the lists and calendar show the new post.
            ObjectCache.RegexRemove(@".*blog.*");
            CalendarCache.Delete( blog.posttime.Year, blog.posttime.Month);

            return this.Message("撰写新Blog成功.", "恭喜您,您撰写的新的Blog成功.", new { blog = "index" }, "返回首页查看");
        }
        
        #endregion

        #region 评论操作
        /// <summary>
        /// 提交评论.
        /// </summary>
        public ActionResult CommentPost(int? id){
            // A missing id becomes 0. Only negative ids are rejected here; unknown ids are
            // rejected after the lookup below.
            if (!id.HasValue) { id=0; }
            if (id.Value < 0) {
                return this.Message("错误的日志编号", "您提交了一个错误的日志编号.", MessageIcon.Error);
            }
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Comment) {
                return this.Message("权限错误", "对不起,您无权发表评论.", MessageIcon.Error);
            }
            bool ishtml = false, ispublicinfo = false, verifyok = false;
            string username, password, verifycode, content;
            HttpCookie verifyCookie;
            lb_blog blog;
            lb_comment comment;

            username = this.Request.Form["username"];
            password = this.Request.Form["password"];
            verifycode = this.Request.Form["code"];
            content = this.Request.Form["content"];
            bool.TryParse(this.Request.Form["userinfo"], out ispublicinfo);
            bool.TryParse(this.Request.Form["html"], out ishtml);

            // Each required field is rejected both when it is null or empty and when it is only
            // whitespace.
            if (string.IsNullOrEmpty(username)) {
                return this.Message("用户名为空", "您未填写用户名信息.", MessageIcon.Error);
            }
            if (username.Trim().Length < 1) {
                return this.Message("用户名为空", "您未填写用户名信息.", MessageIcon.Error);
            }
            if (string.IsNullOrEmpty(verifycode)) {
                return this.Message("验证码为空", "您未填写验证码.", MessageIcon.Error);
            }
            if (verifycode.Trim().Length < 1) {
                return this.Message("验证码为空", "您未填写验证码.", MessageIcon.Error);
            }
            if (string.IsNullOrEmpty(content)) {
                return this.Message("评论内容为空", "您提交的评论内容为空.", MessageIcon.Error);
            }
            if (content.Trim().Length < 1) {
                return this.Message("评论内容为空", "您提交的评论内容为空.", MessageIcon.Error);
            }

            // The cookie holds the MD5 of the lowercased code plus PasswordKey. The submitted code
            // is hashed the same way, so "AbC" is checked as ToMD5("abc" + key). A missing cookie
            // is reported as an expired code.
            verifyCookie = this.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (verifyCookie == null) {
                return this.Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }
            if (Text.ToMD5(verifycode.ToLower() + WebConfig.PasswordKey) != verifyCookie.Value) {
                return this.Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }
            // The code is used up by deleting the cookie and sending an expired replacement. This
            // happens before the post checks, so a later failure still requires a new code.
            this.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode");
            this.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode") { Expires = DateTime.Now.AddDays(-1) });

            // Trimming happens after the comparison, so the verification used the untrimmed code.
            username = username.Trim();
            verifycode = verifycode.Trim();

            blog = BeldeRia.Core.Service.Blog.Get(Provider,id.Value );
            if (blog == null) {
                return this.Message("无法评论该日志", "您评论的日志不存在或者已经被删除.", MessageIcon.Error);
            }

            if (blog.islock) {
                return this.Message("无法评论该日志", "该日志禁止评论.", MessageIcon.Error);
            }
            comment = new lb_comment();
            comment.blogid = blog.id;

            // A negative user id marks a visitor who is not logged in. Without a password, the
            // name must not belong to a registered user. With a password, Login must succeed, and
            // that changes Membership.User. A logged-in user must comment under their own name.
            if (this.Membership.User.id < 0) {
                if (string.IsNullOrEmpty(password)) {
                    if (this.Membership.CheckUser(username)) {
                        return this.Message("您无权使用该用户名.", "该用户名已经被注册,请登陆后使用.", MessageIcon.Error);
                    }
                }
                else {
                    if (!this.Membership.Login(username, password.Trim())) {
                        return this.Message("用户信息错误", "您提交的用户名或者密码错误,无法登陆.", MessageIcon.Error);
                    }
                }
            }
            else {
                if (this.Membership.User.name != username) {
                    return this.Message("错误的用户名", "您提交的用户名和登陆信息不符.", MessageIcon.Error);
                }
            }

            comment.user = username;
            // This is read after any login above, so it reflects the user who just logged in.
            comment.userid = this.Membership.User.id;
            comment.title = string.Empty;
            comment.posttime = DateTime.Now;
            comment.mail = string.Empty;
            comment.ismailnew = false;
            comment.ip = Fetch.UserIp;
            // HTML is kept only when the user has the PostHtml right and ticked the option, and it
            // is then passed through ToSafeHtml. Otherwise the text is encoded and its line breaks
            // become <br />.
            if ((this.Membership.Authority as BeldeRia.Core.User.Authority).PostHtml && ishtml) {
                comment.content = Text.ToSafeHtml(content);
            }
            else {
                comment.content = Text.HtmlEncode(content);
            }
            // Only registered users, with a positive id, can append their signature and ask for
            // mail on new replies.
            if (this.Membership.User.id > 0) {
                if (ispublicinfo) {
                    this.Membership.LoadFull();
                    comment.content = string.Format("{0}\r\n<div class=\"userinfo\">{1}</div>", comment.content, this.Membership.User.userinfo.signature);
                }
                comment.ismailnew = Text.ToBoolean(this.Request.Form["mailnew"]);
            }
            // The length is measured after encoding and any signature, so each "<" counts as the
            // four characters of "&lt;".
            if (comment.content.Length > (this.Membership.Authority as BeldeRia.Core.User.Authority).CommentLength) {
                return this.Message("您的评论内容太长", "您提交的评论内容超过系统的限制.", MessageIcon.Error);
            }
            // The configured words are split on "|", with empty entries dropped, and every
            // occurrence becomes a single "*". With "foo|bar", the text "foo bar baz" becomes "* *
            // baz". This replacement runs after the length check.
            string[] badchars = BeldeRia.Core.Service.Config.Get(Provider).badchars.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            System.Text.StringBuilder s = new System.Text.StringBuilder(comment.content);
            foreach (string bad in badchars) {
                s.Replace(bad, "*");
            }
            comment.content = s.ToString();
            // With the CommentNeedVerify right, the comment is saved hidden until approved, and
            // verifyok selects the "waiting for review" message.
            if ((this.Membership.Authority as BeldeRia.Core.User.Authority).CommentNeedVerify) {
                comment.isshow = false;
                verifyok = false;
            }
            else {
                comment.isshow = true;
                verifyok = true;
            }
            BeldeRia.Core.Service.Comment.Insert(Provider,comment);
            ObjectCache.RegexRemove(@".*blog.*");
            ObjectCache.RegexRemove(@".*comment.*");

            if (!verifyok) {
                return this.Message("提交评论成功.", "恭喜您,您的评论提交,请等待管理员审核.", new { blog = "view", id = blog.id.ToString() }, "返回查看结果");
            }
            return this.Message("提交评论成功.", "恭喜您,您的评论发布成功.", new { blog = "view", id = blog.id.ToString() }, "返回查看结果");
        }
        #endregion

        #region 编辑日志
        /// <summary>
        /// 编辑日志
        /// </summary>
        public ActionResult Edit(int? id){
            // Editing needs the Edit right and either the Super right or authorship of the post,
            // matched by user name.
            if (!id.HasValue) { id = 0; }
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Edit) {
                return this.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }

            lb_blog blog = BeldeRia.Core.Service.Blog.Get(Provider,id.Value );
            if (blog == null) {
                return this.Message("无法编辑该Blog", "无法编辑,该Blog不存在或者已经被删除.", new { blog="index"}, "返回首页查看", MessageIcon.Error);
            }

            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Super && blog.postuser != this.Membership.User.name) {
                return this.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }

            this.ViewData.Model = blog;
            // The same category rule as Write: only non-url categories, in order, and at least one
            // must exist.
            IList<lb_category> postcates = BeldeRia.Core.Service.Category.Get(Provider).Where((lb_category c) => { return !c.isurl; }).OrderBy((lb_category c) => { return c.order; }).ToList();
            if (postcates.Count < 1) {
                return this.Message("无可用分类", "无可用分类,请先进入后台添加blog分类.", MessageIcon.Error);
            }
            this.ViewData["postcategories"] = postcates;
            this.title = "编辑日志 - " + blog.title;
            return this.View("edit");
        }
        /// <summary>
        /// 编辑
        /// </summary>
        public ActionResult EditPost(int? id){
            // Repeats every check from Edit, because this action can be requested directly without
            // going through the edit form.
            if (!id.HasValue) { id = 0; }
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Edit) {
                return this.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }

            lb_blog blog = BeldeRia.Core.Service.Blog.Get(Provider,id.Value );
            if (blog == null) {
                return this.Message("无法编辑该Blog", "无法编辑,该Blog不存在或者已经被删除.", new System.Web.Routing.RouteValueDictionary(new { blog="index"}), "返回首页查看");
            }

            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Super && blog.postuser != this.Membership.User.name) {
                return this.Message("无权编辑该Blog", "对不起,您无权编辑该Blog.", MessageIcon.Error);
            }

            int category = -1;
            string title, intro, content, tags, come, comeurl, errorchast;
            bool islock = false, istemp = false, istop = false;

            title = this.Request.Form["title"];
            intro = this.Request.Form["intro"];
            content = this.Request.Form["content"];
            tags = this.Request.Form["tags"] == null ? string.Empty : this.Request.Form["tags"];
            come = this.Request.Form["come"];
            comeurl = this.Request.Form["comeurl"];
            int.TryParse(this.Request.Form["category"], out category);
            bool.TryParse(this.Request.Form["istemp"], out istemp);
            bool.TryParse(this.Request.Form["islock"], out islock);
            bool.TryParse(this.Request.Form["istop"], out istop);

            errorchast = string.Empty;
            if (string.IsNullOrEmpty(title)) {
                errorchast += "您提交的标题为空.<br />";
            }
            if (string.IsNullOrEmpty(content)) {
                errorchast += "您提交的正文为空.<br />";
            }
            if (string.IsNullOrEmpty(intro)) {
                errorchast += "您提交的简介为空.<br />";
            }
            if (string.IsNullOrEmpty(come)) {
                errorchast += "文章来源为空.<br />";
            }
            if (string.IsNullOrEmpty(comeurl)) {
                errorchast += "来源地址为空.<br />";
            }
            if (category < 1) {
                errorchast += "分类选择错误.<br />";
            }
            if (!string.IsNullOrEmpty(errorchast)) {
                return this.Message("您提交的数据错误", errorchast, MessageIcon.Error);
            }

            blog.categoryid = category;
            blog.come = Text.HtmlEncode(come);
            blog.comeurl = Text.HtmlEncode( comeurl);
            blog.content = content;
            blog.intro = intro;
            // isedit ends up true because of the later assignment; edituser and edittime record
            // who changed the post and when, while postuser is kept.
            blog.isedit = false;
            blog.islock = islock;
            blog.isshow = !istemp;
            blog.istop = istop;
            blog.isedit = true;
            blog.edituser = this.Membership.User.name;
            blog.edittime = DateTime.Now;
            blog.tags = tags;
            blog.title = title;
            BeldeRia.Core.Service.Blog.Update(Provider,blog);

            // Entries with "cate" in the key are evicted along with the blog ones, because
            // categoryid may have changed.
            ObjectCache.RegexRemove(@".*blog.*");
            ObjectCache.RegexRemove(@".*cate.*");

            return this.Message("修改Blog成功.", "恭喜您,您修改的Blog提交成功..", new { blog = "view", id = blog.id.ToString() }, "返回查看结果");
        }
        #endregion

        #region 删除日志
        /// <summary>
        /// 删除日志.
        /// </summary>
        public ActionResult Delete(int? id){
            // Ids below 1 are rejected before the rights check. Only the Delete right is needed,
            // with no authorship check.
            if (!id.HasValue) { id = 0; }
            if (id.Value < 1) {
                return this.Message("错误的blog信息", "您请求的blog错误.", MessageIcon.Error);
            }
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Delete) {
                return this.Message("您无权进行该操作", "您无权对Blog进行删除动作.", MessageIcon.Error);
            }
            lb_blog blog = BeldeRia.Core.Service.Blog.Get(Provider,id.Value );
            if (blog == null) {
                return this.Message("无法删除该Blog", "无法删除该Blog,该Blog不存在或者已经被删除.", MessageIcon.Error);
            }

            BeldeRia.Core.Service.Blog.Delete(Provider,blog.id );
            ObjectCache.RegexRemove(@".*blog.*");
            ObjectCache.RegexRemove(@".*cate.*");
            // Deleting a post affects the post lists, category lists and comment lists, so all
            // three key patterns are evicted.
            ObjectCache.RegexRemove(@".*comment.*");

            return this.Message("删除Blog成功.", string.Format("恭喜,您成功删除了ID为{0}的Blog.",  blog.id), new { blog = "index" }, "返回首页");
        }
        #endregion
        #region 删除评论
        /// <summary>
        /// 删除评论.
        /// </summary>
        public ActionResult CommentDelete(int? id){
            // Needs the ManageComment right. The comment is loaded first so that its blogid is
            // still available for the return link after deletion.
            if (!id.HasValue) { id = 0; }
            if (id.Value < 1) {
                return this.Message("请求错误", "您请求了错误的评论信息", MessageIcon.Error);
            }
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).ManageComment) {
                return this.Message("您无权进行该操作", "您无权对评论进行删除动作.", MessageIcon.Error);
            }
            lb_comment comment = BeldeRia.Core.Service.Comment.Get(Provider, id.Value);
            if (comment == null) {
                return this.Message("无法删除该评论", "无法删除该评论,该评论不存在或者已经被删除.", MessageIcon.Error);
            }

            BeldeRia.Core.Service.Comment.Delete(Provider, id.Value);
            ObjectCache.RegexRemove(@".*blog.*");
            ObjectCache.RegexRemove(@".*cate.*");
            ObjectCache.RegexRemove(@".*comment.*");

            return this.Message("删除评论成功.", string.Format("恭喜,您成功删除了ID为{0}的评论.", comment.id),  new { blog = "view", id = comment.blogid }, "返回查看");
        }
        #endregion
        #region 查看草稿箱
        /// <summary>
        /// 查看草稿箱.
        /// </summary>
        public ActionResult Draft(int? page){
            // Lists the current user's drafts (Temp state). The name goes through SqlEncode, so a
            // quote in it is doubled before it reaches the query.
            page = page.HasValue ? page.Value : 1;

            this.ViewData["recordcount"] = BeldeRia.Core.Service.Blog.CountFromUser(Provider, Text.SqlEncode(this.Membership.User.name), BlogState.Temp);
            this.ViewData.Model = BeldeRia.Core.Service.Blog.GetFromUser(Provider, Text.SqlEncode(this.Membership.User.name), BeldeRia.Core.Service.Config.Get(Provider).blogpage, page.Value, BlogState.Temp);
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            this.ViewData["pagesize"] = BeldeRia.Core.Service.Config.Get(Provider).blogpage;
            this.title = string.Format("查看日志草稿箱 - {0}", BeldeRia.Core.Service.Config.Get(Provider).title);

            return this.View("list", "blog");
        }
        #endregion
        #region 搜索, Tag删选
        /// <summary>
        /// 搜索blog.
        /// </summary>
        public ActionResult Search(string q, int? page) {
            // An empty keyword is rejected. The keyword is matched against titles of shown posts,
            // and an empty result shows a warning message instead of an empty list.
            if (string.IsNullOrEmpty(q)) {
                return this.Message("关键字为空", "搜索关键字不能为空.", MessageIcon.Error);
            }
            page = page.HasValue ? page.Value : 1;

            this.ViewData["recordcount"] = BeldeRia.Core.Service.Blog.CountFromSearchTitle(Provider, Text.SqlEncode(q),  BlogState.Show);

            IList<lb_blog> blogs = BeldeRia.Core.Service.Blog.SearchTitle(Provider, Text.SqlEncode(q), BeldeRia.Core.Service.Config.Get(Provider).blogpage, page.Value,  BlogState.Show);

            if (blogs.Count <= 0) {
                return this.Message("查询错误", "查询结果为空.", MessageIcon.Warning);
            }

            this.ViewData.Model = blogs;
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            this.ViewData["pagesize"] = BeldeRia.Core.Service.Config.Get(Provider).blogpage;
            // The page title uses the keyword as typed, not the SqlEncode form used for the query.
            this.title = string.Format("搜索关键字:{0} - {1}", q, BeldeRia.Core.Service.Config.Get(Provider).title);

            return this.View("list", "blog");
        }
        /// <summary>
        /// Tag删选blog.
        /// </summary>
        public ActionResult Tag(string q, int? page) {
            // Like Search but matches tags. No result gives an error message, not a warning.
            page = page.HasValue ? page.Value : 1;

            this.ViewData["recordcount"] = BeldeRia.Core.Service.Blog.CountFromSearchTags(Provider, Text.SqlEncode(q),  BlogState.Show);
            IList<lb_blog> blogs = BeldeRia.Core.Service.Blog.SearchTags(Provider, Text.SqlEncode(q), BeldeRia.Core.Service.Config.Get(Provider).blogpage, page.Value,  BlogState.Show);
            if (blogs.Count <= 0) {
                return this.Message("系统信息", "没有与该Tag相关的日志.", MessageIcon.Error);
            }
            this.ViewData.Model = blogs;
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            this.ViewData["pagesize"] = BeldeRia.Core.Service.Config.Get(Provider).blogpage;
            this.title = string.Format("查看Tag:{0}的日志 - {1}", q, BeldeRia.Core.Service.Config.Get(Provider).title);

            return this.View("list", "blog");
        }
        #endregion

        #region 查看评论
        /// <summary>
        /// 查看最近评论.
        /// </summary>
        public ActionResult Comment(int? page) {
            page = page.HasValue ? page.Value : 1;

            this.ViewData["recordcount"] = BeldeRia.Core.Service.Comment.Count(Provider,  CommentState.Show);
            this.ViewData.Model = BeldeRia.Core.Service.Comment.Get(Provider, BeldeRia.Core.Service.Config.Get(Provider).commentpage, page.Value,  CommentState.Show);
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            this.ViewData["pagesize"] = BeldeRia.Core.Service.Config.Get(Provider).commentpage;
            this.title = string.Format("查看用户评论 - {0}", BeldeRia.Core.Service.Config.Get(Provider).title);

            // The view name must match the view file exactly as it is spelled here.
            return this.View("commnet", "blog");
        }
        #endregion

        #region 文件下载
        /// <summary>
        /// 文件下载.
        /// </summary>
        public ActionResult File(int? id) {
            // A missing id gives a message; otherwise ResponseFile sends the stored file for that
            // id.
            if (!id.HasValue) {
                return this.Message("错误的文件信息", "无法找到指定的文件.", MessageIcon.Error);
            }
            return this.ResponseFile(id.Value );
        }
        #endregion

        #region 输出Rss和Atom
        /// <summary>
        /// 输出Rss代码.
        /// </summary>
        public ActionResult Rss(int? category, int? page){
            // A missing category is passed to the feed as -1 and a missing page as 1; Atom below
            // differs only in its FeedType.
            category = category.HasValue ? category.Value : -1;
            page = page.HasValue ? page.Value : 1;

            return new FeedResult(Provider) { CategoryID = category.Value, Page = page.Value };
        }
        /// <summary>
        /// 输出Atom文件.
        /// </summary>
        public ActionResult Atom(int? category, int? page){
            category = category.HasValue ? category.Value : -1;
            page = page.HasValue ? page.Value : 1;

            return new FeedResult(Provider) { Type = FeedType.Atom, CategoryID = category.Value, Page = page.Value };
        }

        #endregion
        #region 创建动态验证图片
        /// <summary>
        /// 创建动态验证图片.
        /// </summary>
        public ActionResult Code(){
            // Returns the verification image result. CommentPost and LinkPost compare the
            // submitted code with the CheckCode cookie.
            return new CheckCodeResult();
        }
        #endregion

        #region 查看世界日志Tags
        /// <summary>
        /// 查看世界日志Tags.
        /// </summary>
        public ActionResult Tags(int? page){
            int pagesize;
            page = page.HasValue ? page.Value : 1;

            // The tag browser uses a fixed page size of 100 and lists tags by popularity.
            pagesize = 100;
            this.ViewData.Model = BeldeRia.Core.Service.Tag.GetOrderByHot(Provider, pagesize, page.Value);
            this.ViewData["pagesize"] = pagesize;
            this.ViewData["recordcount"] = BeldeRia.Core.Service.Tag.Count(Provider);
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);
            this.title = string.Format("按Tag浏览 - {0}", BeldeRia.Core.Service.Config.Get(Provider).title);

            return this.View("tags", "blog");
        }
        #endregion
        #region Tag vs. SubTags
        /// <summary>
        /// 查看Tags系数.
        /// </summary>
        public ActionResult SubTags(int? num){
            IList<lb_tag> tags;

            // Defaults to the 20 most popular tags, always from the first page.
            num = num.HasValue ? num.Value : 20;
            tags = BeldeRia.Core.Service.Tag.GetOrderByHot(Provider, num.Value, 1);
            this.ViewData.Model = tags;

            return this.View("subtags");
        }
        #endregion
        #region 友情链接
        /// <summary>
        /// 查看友情链接.
        /// </summary>
        public ActionResult Link(){
            this.title = BeldeRia.Core.Service.Config.Get(Provider).title + " - 友情链接";
            this.ViewData.Model = BeldeRia.Core.Service.FriendLink.Get(Provider).Where((lb_friendlink f) => { return f.isshow; }).ToList();
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, DateTime.Now.Year, DateTime.Now.Month);

            return this.View("link", "blog");
        }
        /// <summary>
        /// 提交友情链接申请.
        /// </summary>
        public ActionResult LinkPost(){
            string linkname = this.Request.Form["linkname"];
            string linkurl = this.Request.Form["linkurl"];
            string linkimage = this.Request.Form["linkimage"];
            string verifycode = this.Request.Form["code"];
            // Missing fields become empty strings and the others are trimmed. A name and URL are
            // required, and the verification code is checked and used up as in CommentPost.
            linkname = linkname == null ? string.Empty : linkname.Trim();
            linkurl = linkurl == null ? string.Empty : linkurl.Trim();
            linkimage = linkimage == null ? string.Empty : linkimage.Trim();
            verifycode = verifycode == null ? string.Empty : verifycode.Trim();

            if (string.IsNullOrEmpty(linkname) || string.IsNullOrEmpty(linkurl)) {
                return this.Message("数据输入不完整", "连接名或者链接地址为空,请重新填写.", MessageIcon.Error);
            }

            if (string.IsNullOrEmpty(verifycode)) {
                return this.Message("未输入验证码", "请输入验证码.", MessageIcon.Error);
            }
            HttpCookie verifyCookie = this.Request.Cookies.Get(WebConfig.PrefixKey + "CheckCode");
            if (verifyCookie == null) {
                return this.Message("验证码过期", "验证码过期,请返回重新输入.", MessageIcon.Error);
            }
            if (Text.ToMD5(verifycode.ToLower() + WebConfig.PasswordKey) != verifyCookie.Value) {
                return this.Message("验证码错误", "验证码输入错误,请返回重新上输入.", MessageIcon.Error);
            }
            this.Response.Cookies.Remove(WebConfig.PrefixKey + "CheckCode");
            this.Response.Cookies.Add(new HttpCookie(WebConfig.PrefixKey + "CheckCode") { Expires = DateTime.Now.AddDays(-1) });

            lb_friendlink link = new lb_friendlink();
            link.name = linkname;
            link.url = linkurl;
            link.image = linkimage;
            link.intro = linkname;
            link.isimg = false;
            // New links are saved hidden and wait for approval; the name is also used as the
            // description.
            link.isshow = false;
            BeldeRia.Core.Service.FriendLink.Insert(Provider,link);

            return this.Message("申请提交成功", "恭喜,您的申请成功提交,请耐心等待管理员审核.", new { blog = "link" }, "返回");
        }
        #endregion
        #region 引用跟踪
        /// <summary>
        /// 引用跟踪样式表.
        /// </summary>
        public ActionResult TrackBackXSL() {
            return new TrackXSLResult("/blog/trackback.xsl") { Provider = Provider };
        }
        /// <summary>
        /// 接受引用跟踪.
        /// </summary>
        public ActionResult Track(int? id) {
            if (!id.HasValue) { id = 0; }
            // Trackback pings are received without any rights check, unlike TrackBack, which needs
            // the Track right.
            return new TrackResponseResult(id.Value, TrackType.XmlRpc) { Provider = Provider };
        }
        /// <summary>
        /// 引用跟踪.
        /// </summary>
        public ActionResult TrackBack(int? id) {
            if (!id.HasValue) { id = 0; }
            if (!(this.Membership.Authority as BeldeRia.Core.User.Authority).Track) {
                return this.Message("权限错误", "对不起,您无权引用该文章.", MessageIcon.Error);
            }
            return new TrackResponseResult(id.Value, TrackType.TrackBack) { Provider = Provider };
        }
        #endregion
        #region BeldeRia信息
        /// <summary>
        /// 获得BeldeRia信息.
        /// </summary>
        public ActionResult Info(){
            return this.Json(new { url = "http://info.example/info.xml" });
        }
        #endregion
        #region ProcessRequest与Jump
        #region Action跳转

        /// <summary>
        /// Action跳转.
        /// </summary>
        public ActionResult Jump(string actionName, int? category, int? page, int? id, string q) {
            // Only the parameters that were supplied go into the route values, and a missing
            // action name becomes "index". For example, Jump("list", 2, 3, null, null) redirects
            // to list with category 2 and page 3.
            if (string.IsNullOrEmpty(actionName)) {
                actionName = "index";
            }

            RouteValueDictionary values = new RouteValueDictionary();
            if (category.HasValue) {
                values.Add("category", category.Value);
            }
            if (page.HasValue) {
                values.Add("page", page.Value);
            }
            if (id.HasValue) {
                values.Add("id", id.Value);
            }
            if (!string.IsNullOrEmpty(q)) {
                values.Add("q", q);
            }
            return this.RedirectToAction(actionName, values);
        }

        #endregion
        #endregion
        #region 辅助方法
        /// <summary>
        /// 填充FillArchive.
        /// </summary>
        /// <param name="year">year.</param>
        /// <param name="page">page.</param>
        [NonAction]
        private void FillArchive(  int year, int page){
            // Covers the year from January 1 to January 1 of the next year.
            DateTime ActionTime1 = new DateTime(year, 1, 1);
            DateTime ActionTime2 = ActionTime1.AddYears(1);
            FillArchive(  ActionTime1, ActionTime2, page);
        }
        /// <summary>
        /// 填充FillArchive.
        /// </summary>
        /// <param name="year">year.</param>
        /// <param name="month">month.</param>
        /// <param name="page">page.</param>
        [NonAction]
        private void FillArchive( int year, int month, int page){
            // AddMonths moves December to January of the next year, so the month range is always
            // one calendar month.
            DateTime ActionTime1 = new DateTime(year, month, 1);
            DateTime ActionTime2 = ActionTime1.AddMonths(1);
            FillArchive(  ActionTime1, ActionTime2, page);
        }
        /// <summary>
        /// 填充FillArchive.
        /// </summary>
        /// <param name="year">year.</param>
        /// <param name="month">month.</param>
        /// <param name="day">day.</param>
        /// <param name="page">page.</param>
        [NonAction]
        private void FillArchive( int year, int month, int day, int page){
            // Impossible dates, such as day 31 in a 30-day month, make the DateTime constructor
            // throw, and Archive catches that.
            DateTime ActionTime1 = new DateTime(year, month, day);
            DateTime ActionTime2 = ActionTime1.AddDays(1.0);
            FillArchive(  ActionTime1, ActionTime2, page);
        }
        /// <summary>
        /// 填充FillArchive.
        /// </summary>
        /// <param name="startTime">starttime.</param>
        /// <param name="endTime">endtime.</param>
        /// <param name="page">page.</param>
        [NonAction]
        private void FillArchive(  DateTime startTime, DateTime endTime, int page){
            #region FillArchive
            // Counts first so that an empty range throws and Archive shows a message instead of an
            // empty list.
            int count = BeldeRia.Core.Service.Blog.CountFromDateTime(Provider, startTime, endTime, BlogState.Show);
            if (count < 1) {
                throw new Exception("你提交的时间段没有日志.");
            }

            this.ViewData["recordcount"] = count;
            this.ViewData.Model = BeldeRia.Core.Service.Blog.Get(Provider, startTime, endTime, BeldeRia.Core.Service.Config.Get(Provider).blogpage, page,  BlogState.Show);
            this.ViewData["selectdate"] = startTime;
            // The calendar follows the archived month instead of the current one, and selectdate
            // marks the start of the range.
            this.ViewData["calendardata"] = CalendarCache.Get(Provider, startTime.Year, startTime.Month);
            #endregion
        }
        #endregion
    }
}
