/*
 * Serves the MetaWeblog and Blogger XML-RPC calls that desktop blog editors make, and maps them
 * onto the blog's own services. Each public method opens its own database provider through
 * CreateProvider and looks up the user by name. It then compares the stored password with the MD5
 * of the supplied one before doing any work. A failed login gives an empty Post, false, null, "0"
 * or the logo URL, never an exception. Post bodies go out through ReplacePath, which makes skin
 * and upload links absolute, and come back through RemovePath, which stores them site-relative
 * again. Calls that edit, create or delete posts also clear matching cached blog objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using CookComputing.Blogger;
using CookComputing.MetaWeblog;
using CookComputing.XmlRpc;
using MetaWeblog = CookComputing.MetaWeblog;

namespace BeldeRia.Core.WebService.MetaBlog {
    using Entities = BeldeRia.Core.Entities;
    public class MetaBlogApi : XmlRpcService, IMetaWeblog, IBlogger {

        #region 方法

        /// <summary>
        /// Built once per service instance by the Url property and reused by every Action call made
        /// through it.
        /// </summary>
        UrlHelper url;
        /// <summary>
        /// Returns a provider that is already open; the caller owns it and disposes it when its
        /// using block ends.
        /// </summary>
        protected Data.IDbProvider CreateProvider() {
            Data.IDbProvider provider = Data.ProviderManager.Factory.CreateDbProvider();
            provider.Open();
            return provider;
        }
        /// <summary>
        /// TryParse leaves blogID at 0 when parsing fails, so "12" gives 12 while "abc" or an empty
        /// id gives 0, and post 0 is then looked up.
        /// </summary>
        private int ConvertBlogID(string id) {
            int blogID;
            int.TryParse(id, out blogID);
            return blogID;
        }

        #endregion

        #region 属性

        /// <summary>
        /// Creates the UrlHelper on first use from this service's HTTP context and an empty
        /// RouteData, then keeps it in url for later calls.
        /// </summary>
        protected UrlHelper Url {
            get {
                if (url == null) {
                    url = new UrlHelper(new RequestContext(new HttpContextWrapper(this.Context), new RouteData()));
                }
                return url;
            }
        }

        #endregion

        /// <summary>
        /// Example with configured url "root/" and action path P: the url is trimmed to "root",
        /// src="/skins/a.png" becomes src="root/skins/a.png", and each occurrence of P becomes
        /// "root" followed by P. An empty or null url leaves the text unchanged.
        /// </summary>
        protected string ReplacePath(Data.IDbProvider provider, string text) {
            string uploadPath = Url.Action("file", "blog");
            string domainName = Service.Config.Get(provider).url;
            if (string.IsNullOrEmpty(domainName)) {
                domainName = string.Empty;
            }
            // Drops one trailing slash, because the relative paths joined to it already start with
            // '/'.
            if (domainName.EndsWith("/")) {
                domainName = domainName.Substring(0, domainName.Length - 1);
            }
            StringBuilder html = new StringBuilder(text);
            // Only src attributes beginning with /skins are rewritten; other relative links stay
            // as they are.
            html.Replace("src=\"/skins", string.Format("src=\"{0}/skins", domainName));
            html.Replace(uploadPath, domainName + uploadPath);
            return html.ToString();
        }
        /// <summary>
        /// Reverses ReplacePath: url "root" becomes "root/", src="root/skins becomes src="/skins,
        /// and "root/" plus P without its leading slash becomes P. With an empty url the root is
        /// "/", and both replacements map the text to itself.
        /// </summary>
        protected string RemovePath(Data.IDbProvider provider, string text) {
            string uploadPath = Url.Action("file", "blog");
            string domainName = Service.Config.Get(provider).url;
            if (string.IsNullOrEmpty(domainName)) {
                domainName = string.Empty;
            }
            // Here a slash is added rather than removed, because the absolute form being matched
            // is root, slash, then the path without its own leading slash.
            if (!domainName.EndsWith("/"))
                domainName = domainName + "/";
            StringBuilder html = new StringBuilder(text);
            html.Replace(string.Format("src=\"{0}skins", domainName), "src=\"/skins");
            html.Replace(domainName + uploadPath.TrimStart('/'), uploadPath);
            return html.ToString();
        }

        #region IMetaWeblog 成员

        /// <summary>
        /// Returns an empty Post when login fails or no post has the parsed id, so the client still
        /// receives a value.
        /// </summary>
        public MetaWeblog.Post getPost(string postid, string username, string password) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    int blogID = ConvertBlogID(postid);
                    Entities.lb_blog blog = Service.Blog.Get(provider, blogID);
                    if (blog != null) {
                        MetaWeblog.Post post = new Post();
                        // The client sees exactly one category, the post's own.
                        post.categories = new string[] { blog.Category.name };
                        post.dateCreated = blog.posttime;
                        // Content goes out with skin and upload links made absolute.
                        post.description = ReplacePath(provider, blog.content);
                        post.enclosure = new Enclosure();
                        // link and permalink are the same view URL, built from the post id.
                        post.link = Url.Action("view", "blog", new { id = blog.id.ToString() });
                        post.permalink = Url.Action("view", "blog", new { id = blog.id.ToString() });
                        post.postid = blog.id.ToString();
                        post.title = blog.title;
                        post.userid = blog.postuser;
                        post.source = new Source();
                        return post;
                    }
                }
                return new Post();
            }
        }
        /// <summary>
        /// Returns true once the post is updated, and false on a bad login, a missing Edit right or
        /// an unknown post id.
        /// </summary>
        public object editPost(string postid, string username, string password, Post post, bool publish) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    // Authority is filled from the user type's competence, and only its Edit flag
                    // is checked here.
                    User.Authority authority = new User.Authority();
                    authority.Fill(user.usertype.competence);
                    if (authority.Edit) {
                        int blogID =ConvertBlogID(postid);
                        Entities.lb_blog blog = Service.Blog.Get(provider, blogID);
                        if (blog != null) {
                            // Only the first category name counts; if no category has that name,
                            // the post keeps its current category.
                            if (post.categories != null && post.categories.Length > 0) {
                                Entities.lb_category cat = Service.Category.Get(provider).FirstOrDefault(c => c.name == post.categories[0]);
                                if (cat != null) {
                                    blog.categoryid = cat.id;
                                }
                            }
                            // RemovePath turns the absolute links the client received back into
                            // site-relative ones before saving.
                            blog.content = RemovePath(provider, post.description);
                            blog.title = post.title;
                            Service.Blog.Update(provider, blog);
                            // Removes cached entries matching the blog pattern so pages and lists
                            // reflect the edit.
                            Cache.ObjectCache.RegexRemove(".*blog.*");
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Lists every category, using its name as both title and description; htmlUrl and rssUrl
        /// pass the id as the cat route value. Returns null on a bad login.
        /// </summary>
        public CategoryInfo[] getCategories(string blogid, string username, string password) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    IList<Entities.lb_category> _cat = Service.Category.Get(provider);
                    IList<CategoryInfo> _info = new List<MetaWeblog.CategoryInfo>();
                    foreach (Entities.lb_category cat in _cat) {
                        CategoryInfo info = new CategoryInfo();
                        info.title = cat.name;
                        info.categoryid = cat.id.ToString();
                        info.description = cat.name;
                        info.htmlUrl = Url.Action("list", "blog", new { cat = cat.id.ToString() });
                        info.rssUrl = Url.Action("rss", "blog", new { cat = cat.id.ToString() });
                        _info.Add(info);
                    }
                    return _info.ToArray();
                }
                return null;
            }
        }
        /// <summary>
        /// Passes numberOfPosts and 1 with BlogState.Show to the blog service and maps each result
        /// the same way getPost does; returns null on a bad login.
        /// </summary>
        public Post[] getRecentPosts(string postid, string username, string password, int numberOfPosts) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    IList<Entities.lb_blog> _blog = Service.Blog.Get(provider, numberOfPosts, 1, Entities.BlogState.Show);
                    IList<Post> _post = new List<Post>();
                    foreach (Entities.lb_blog blog in _blog) {
                        Post post = new Post();
                        post.categories = new string[] { blog.Category.name };
                        post.dateCreated = blog.posttime;
                        post.description = ReplacePath(provider, blog.content);
                        post.enclosure = new Enclosure();
                        post.link = Url.Action("view", "blog", new { id = blog.id.ToString() });
                        post.permalink = Url.Action("view", "blog", new { id = blog.id.ToString() });
                        post.postid = blog.id.ToString();
                        post.title = blog.title;
                        post.userid = blog.postuser;
                        post.source = new Source();
                        _post.Add(post);
                    }
                    return _post.ToArray();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the new post id as a string, or "0" on a bad login or a missing Post right; an
        /// unusable category throws instead.
        /// </summary>
        public string newPost(string postid, string username, string password, Post post, bool publish) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    User.Authority authority = new User.Authority();
                    authority.Fill(user.usertype.competence);
                    if (authority.Post) {
                        int blogID = ConvertBlogID(postid);
                        Entities.lb_blog blog = new Entities.lb_blog();
                        // A category name sent by the client must match an existing one or the
                        // call throws. With none sent, the first category whose isurl is false is
                        // used, and if there is none the call throws.
                        if (post.categories != null && post.categories.Length > 0) {
                            Entities.lb_category cat = Service.Category.Get(provider).FirstOrDefault(c => c.name == post.categories[0]);
                            if (cat != null)
                                blog.categoryid = cat.id;
                            else
                                throw new Exception("未找到该分类");
                        }
                        else {
                            Entities.lb_category cat = Service.Category.Get(provider).FirstOrDefault(c => !c.isurl);
                            if (cat != null)
                                blog.categoryid = cat.id;
                            else
                                throw new Exception("请先添加分类.");
                        }
                        // posttime also decides which calendar month is cleared after the insert.
                        blog.posttime = DateTime.Now;
                        // intro keeps the description exactly as sent, while content is stored
                        // with its links made site-relative.
                        blog.intro = post.description;
                        blog.content = RemovePath(provider, post.description);
                        blog.isshow = publish;
                        blog.postuser = user.name;
                        blog.title = post.title;
                        // mails starts with the author's id followed by a bar, e.g. user id 7
                        // gives "7|".
                        blog.mails = user.id+"|";
                        blog.come = "本站原创";
                        blog.comeurl = Service.Config.Get(provider).url;
                        blog.hits = 0;
                        Service.Blog.Insert(provider, blog);

                        // Both caches are cleared only after the insert, so rebuilt pages include
                        // the new post.
                        Cache.ObjectCache.RegexRemove(".*blog.*");
                        Cache.CalendarCache.Delete(blog.posttime.Year, blog.posttime.Month);
                        // 新日志的id最大, 即id上限之前的那一篇 (列表首位可能是置顶日志)
                        return Service.Blog.GetAbout(provider, int.MaxValue).First.id.ToString();
                    }
                }
                return "0";
            }
        }
        /// <summary>
        /// Needs the Upload right; on a bad login or a missing right it returns the configured logo
        /// URL, made absolute, instead of null.
        /// </summary>
        public MetaWeblog.UrlData newMediaObject(string blogid, string username, string password, FileData file) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    User.Authority authority = new BeldeRia.Core.User.Authority();
                    authority.Fill(user.usertype.competence);
                    if (authority.Upload) {
                        // UploadSize is treated as kilobytes: with UploadSize 500 the limit is
                        // 512000 bytes, and anything larger throws before any file is saved.
                        if (file.bits.Length > authority.UploadSize * 1024) {
                            throw new Exception("上传文件大小超过限制.");
                        }

                        // Keeps only the part after the last '/', e.g. "a/b/c.png" gives "c.png";
                        // a name without '/' gives -1 + 1 = 0 and stays whole.
                        Mvc.PostFile postFile = new BeldeRia.Core.Mvc.PostFile(file.name.Substring(file.name.LastIndexOf('/') + 1), file.type, file.bits);
                        Mvc.FileUpload upload = new Mvc.FileUpload(new HttpContextWrapper(this.Context));
                        // The upload component gets the same UploadSize limit, and its target
                        // folder comes from the site configuration.
                        upload.MaxLength = authority.UploadSize;
                        upload.UploadPath = Service.Config.Get(provider).uploadpath;
                        upload.Save(postFile);

                        // Filled from the name, path and extension that Save chose, so it has to
                        // follow Save.
                        Entities.lb_file _file = new Entities.lb_file() {
                            hits=0,
                            name=upload.SaveName,
                            intro=upload.PostName,
                            path=upload.SavePath,
                            time=DateTime.Now,
                            type=upload.ExtName
                        };
                        Service.File.Insert(provider, _file);
                        // Takes the first item of page 1 with page size 1, and its id forms the
                        // returned file URL.
                        Entities.lb_file _tfile = Service.File.Get(provider, 1, 1)[0];
                        MetaWeblog.UrlData data = new UrlData();
                        // The file action URL is made absolute so the editor can embed it
                        // directly.
                        data.url = ReplacePath(provider, Url.Action("file", "blog",new{id=_tfile.id}));
                        return data;
                    }
                }
                return new UrlData() {
                    url = ReplacePath(provider, Service.Config.Get(provider).logo)
                };
            }
        }
        #endregion

        #region IBlogger 成员

        /// <summary>
        /// Deletion uses the Edit right and returns true after passing the parsed id to
        /// Blog.Delete, without loading the post first; it returns false on a bad login or a
        /// missing right.
        /// </summary>
        public bool deletePost(string appKey, string postid, string username, string password, bool publish) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    User.Authority authority = new User.Authority();
                    authority.Fill(user.usertype.competence);
                    if (authority.Edit) {
                        int blogID = ConvertBlogID(postid);
                        Service.Blog.Delete(provider, blogID);
                        Cache.ObjectCache.RegexRemove(".*blog.*");
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Reports the single configured blog as a one-element array with the id, title and url
        /// from the site configuration; returns null on a bad login.
        /// </summary>
        public BlogInfo[] getUsersBlogs(string appKey, string username, string password) {
            using (Data.IDbProvider provider = CreateProvider()) {
                Entities.lb_user user = Service.BlogUser.Get(provider, username);
                if (user != null && user.password == Utils.Text.ToMD5(password)) {
                    BlogInfo info = new BlogInfo();
                    info.blogid = Service.Config.Get(provider).id.ToString();
                    info.blogName = Service.Config.Get(provider).title;
                    info.url = Service.Config.Get(provider).url;
                    BlogInfo[]infos=  new BlogInfo[] { info };
                    return infos;
                }
                return null;
            }
        }

        #endregion
    }
}
