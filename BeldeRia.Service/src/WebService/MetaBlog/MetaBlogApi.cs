/*
 * Serves XML-RPC requests from desktop blog clients through the MetaWeblog and Blogger interfaces:
 * reading, creating, editing and deleting posts, listing categories, uploading media and
 * describing the site. Each public method opens its own database provider with CreateProvider
 * inside a using block. It then looks the user up by name and compares the stored password with
 * the MD5 of the supplied one. Write operations also fill an Authority from the user type's
 * competence and check the matching flag. Content sent out passes through ReplacePath, which makes
 * relative skin and file links absolute using the configured site URL. editPost reverses this with
 * RemovePath before saving. When authentication or permission fails, methods return an empty Post,
 * false, null, "0" or the logo URL, not an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using BeldeRia.Entity;
using CookComputing.MetaWeblog;
using BeldeRia.Utility;
using System.Text;
using System.Web.Mvc;
using System.Web.Routing;
using BeldeRia.Service.Mvc;
using CookComputing.XmlRpc;
using CookComputing.Blogger;
using BeldeRia.Service.User;
using BeldeRia.Data;

namespace BeldeRia.Service.WebService.MetaBlog
{
    /// <summary>
    /// Each interface method is exposed as an XML-RPC call through XmlRpcService, and its return
    /// value is serialized straight back to the client.
    /// </summary>
    public class MetaBlogApi : XmlRpcService, IMetaWeblog, IBlogger
    {
        /// <summary>
        /// Backing field for the lazily built Url helper; it is reused for the lifetime of this
        /// service instance.
        /// </summary>
        private UrlHelper url;

        /// <summary>
        /// Returns an already opened provider, so callers must dispose it; every public method does
        /// so with a using block.
        /// </summary>
        protected IDbProvider CreateProvider()
        {
            IDbProvider provider = ProviderManager.Factory.CreateDbProvider();
            provider.Open();
            return provider;
        }
        /// <summary>
        /// A failed parse leaves the out value at 0, so "42" gives 42 while "abc", "" or null give
        /// 0. Callers pass that 0 on to the lookup, update or delete without checking it.
        /// </summary>
        private int ConvertBlogID(string id)
        {
            int convertId;
            int.TryParse(id, out convertId);
            return convertId;
        }
        /// <summary>
        /// Builds the helper from the current HttpContext with empty RouteData, so only route
        /// generation is used, never values from the current route.
        /// </summary>
        protected UrlHelper Url
        {
            get
            {
                if (url == null)
                {
                    url = new UrlHelper(new RequestContext(new HttpContextWrapper(this.Context), new RouteData()));
                }
                return url;
            }
        }
        /// <summary>
        /// Called on every outgoing body and URL. It turns root-relative skin image sources and
        /// file-action links into absolute links so that remote editors can load them.
        /// </summary>
        protected string ReplacePath(IDbProvider provider, string text)
        {
            string actionUrl = Url.Action("file", "blog");
            string siteUrl = Config.Get(provider).url;

            // Converts a null site URL to empty, so the replacements below become no-ops instead
            // of failing on null.
            if (string.IsNullOrEmpty(siteUrl))
                siteUrl = string.Empty;

            // Drops one trailing slash, so a site URL "S/" gives "src=\"S/skins" and "S" followed
            // by the action path, never a double slash.
            if (siteUrl.EndsWith("/"))
                siteUrl = siteUrl.Substring(0, siteUrl.Length - 1);

            StringBuilder replaceText = new StringBuilder(text);
            // Only sources written exactly as src="/skins are rewritten; single quotes or other
            // paths are left alone.
            replaceText.Replace("src=\"/skins", string.Format("src=\"{0}/skins", siteUrl));
            // Every occurrence of the file-action path is prefixed with the site URL, including
            // occurrences already inside absolute links.
            replaceText.Replace(actionUrl, siteUrl + actionUrl);
            return replaceText.ToString();
        }
        /// <summary>
        /// Inverse of ReplacePath, applied to incoming content in editPost so that stored bodies
        /// keep root-relative links.
        /// </summary>
        protected string RemovePath(IDbProvider provider, string text)
        {
            string actionUrl = Url.Action("file", "blog");
            string siteUrl = Config.Get(provider).url;

            if (string.IsNullOrEmpty(siteUrl))
                siteUrl = string.Empty;

            // Forces a trailing slash, so the skins pattern below reads "src=\"S/skins". With an
            // empty site URL this becomes "/" and the pattern equals its replacement, leaving the
            // text unchanged.
            if (!siteUrl.EndsWith("/"))
                siteUrl += '/';

            StringBuilder replaceText = new StringBuilder(text);
            // Only the absolute skins prefix built from the configured URL is matched. Links to
            // other hosts stay absolute.
            replaceText.Replace(string.Format("src=\"{0}skins", siteUrl), "src=\"/skins");
            // Trims the slash added above before joining the action path, so the match is "S"
            // followed by the action path and mirrors ReplacePath.
            replaceText.Replace(siteUrl.TrimEnd('/') + actionUrl, actionUrl);
            return replaceText.ToString();
        }

        #region IMetaWeblog 成员

        /// <summary>
        /// Returns an empty Post rather than null when login fails or the id matches no post.
        /// Clients therefore cannot tell a missing post from a rejected login.
        /// </summary>
        public CookComputing.MetaWeblog.Post getPost(string postid, string username, string password)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user luser = BlogUser.Get(provider, username);
                // Authentication compares the stored value with Text.ToMD5 of the plain password,
                // so stored passwords must be in that same MD5 form.
                if (luser != null && luser.password == Text.ToMD5(password))
                {

                    // A non-numeric postid becomes 0 and is looked up as id 0.
                    int blogId = ConvertBlogID(postid);

                    lb_blog blog = BeldeRia.Service.Blog.Get(provider, blogId);

                    if (blog != null)
                    {
                        return new CookComputing.MetaWeblog.Post()
                        {
                            categories = new string[] { blog.Category.name },
                            dateCreated = blog.posttime,
                            description = ReplacePath(provider, blog.content),
                            enclosure = new CookComputing.MetaWeblog.Enclosure(),
                            link = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            permalink = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            postid = blog.id.ToString(),
                            title = blog.title,
                            userid = blog.postuser,
                            source = new Source()
                        };
                    }
                }
                // Reached both for failed authentication and for a missing post.
                return new CookComputing.MetaWeblog.Post();
            }
        }

        /// <summary>
        /// Requires the Edit flag. An unknown category name keeps the post's current category,
        /// whereas newPost throws in that case.
        /// </summary>
        public object editPost(string postid, string username, string password, CookComputing.MetaWeblog.Post post, bool publish)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user luser = BlogUser.Get(provider, username);
                if (luser != null && luser.password == Text.ToMD5(password))
                {
                    Authority authority = new Authority();
                    // The user's type competence decides which operations are allowed; Edit is
                    // checked here.
                    authority.Fill(luser.usertype.competence);
                    if (authority.Edit)
                    {
                        int blogId = ConvertBlogID(postid);
                        lb_blog blog = BeldeRia.Service.Blog.Get(provider, blogId);
                        if (blog != null)
                        {
                            // Only the first category the client sends is used, matched by exact
                            // name against all categories.
                            if (post.categories != null && post.categories.Length > 0)
                            {
                                lb_category category = BeldeRia.Service.Category.Get(provider)
                                    .FirstOrDefault(c => c.name == post.categories[0]);
                                if (category != null)
                                    blog.categoryid = category.id;
                            }

                            // The publish flag is ignored here, so editing never changes the
                            // post's visibility.
                            blog.content = RemovePath(provider, post.description);
                            blog.title = post.title;
                            BeldeRia.Service.Blog.Update(provider, blog);
                            return true;
                        }
                    }
                }
                // Returned for failed login, missing Edit permission or an unknown post id alike.
                return false;
            }
        }

        /// <summary>
        /// blogid is ignored; every category is returned with list and RSS links built from its id.
        /// </summary>
        public CategoryInfo[] getCategories(string blogid, string username, string password)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user luser = BlogUser.Get(provider, username);
                if (luser != null && luser.password == Text.ToMD5(password))
                {
                    IList<lb_category> categories = BeldeRia.Service.Category.Get(provider);
                    IList<CategoryInfo> infoList = new List<CategoryInfo>();

                    foreach (lb_category category in categories)
                    {
                        CategoryInfo info = new CategoryInfo()
                        {
                            title = category.name,
                            categoryid = category.id.ToString(),
                            description = category.name,
                            htmlUrl = Url.Action("list", "blog", new { id = category.id.ToString() }),
                            rssUrl = Url.Action("rss", "blog", new { id = category.id.ToString() })
                        };

                        infoList.Add(info);
                    }

                    return infoList.ToArray();
                }

                // A null array is the failed-login result, unlike the empty Post that getPost
                // returns.
                return null;
            }
        }

        /// <summary>
        /// Ignores the postid argument and maps each post exactly as getPost does, including
        /// ReplacePath on the body.
        /// </summary>
        public CookComputing.MetaWeblog.Post[] getRecentPosts(string postid, string username, string password, int numberOfPosts)
        {

            using (IDbProvider provider = CreateProvider())
            {
                lb_user luser = BlogUser.Get(provider, username);
                if (luser != null && luser.password == Text.ToMD5(password))
                {

                    // Requests numberOfPosts entries, page 1, limited to the Normal state.
                    IList<lb_blog> blogList = Blog.Get(provider, numberOfPosts, 1, BlogState.Normal);
                    IList<CookComputing.MetaWeblog.Post> postList = new List<CookComputing.MetaWeblog.Post>();

                    foreach (lb_blog blog in blogList)
                    {
                        postList.Add(new CookComputing.MetaWeblog.Post()
                        {
                            categories = new string[] { blog.Category.name },
                            dateCreated = blog.posttime,
                            description = ReplacePath(provider, blog.content),
                            enclosure = new CookComputing.MetaWeblog.Enclosure(),
                            link = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            permalink = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            postid = blog.id.ToString(),
                            title = blog.title,
                            userid = blog.postuser,
                            source = new Source()
                        });
                    }

                    return postList.ToArray();
                }
                // Null signals failed authentication to the client.
                return null;
            }
        }

        /// <summary>
        /// Requires the Post flag. The id it returns is the one the client stores for later edit
        /// and delete calls, and "0" means nothing was created.
        /// </summary>
        public string newPost(string postid, string username, string password, CookComputing.MetaWeblog.Post post, bool publish)
        {

            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);

                if (user != null && user.password == Text.ToMD5(password))
                {
                    Authority author = new Authority();
                    author.Fill(user.usertype.competence);

                    //publish为false时存为草稿
                    if (author.Post)
                    {
                        int blogId = ConvertBlogID(postid);

                        lb_blog blog = new lb_blog();
                        // A named category that does not exist aborts the call with an exception,
                        // which reaches the client as an XML-RPC fault.
                        if (post.categories != null && post.categories.Length > 0)
                        {
                            //文章分类
                            lb_category category = Category.Get(provider).FirstOrDefault(c => c.name == post.categories[0]);
                            if (category != null)
                                blog.categoryid = category.id;
                            else
                                throw new Exception("未找到该分类");
                        }
                        else
                        {
                            // With no category given, the first category whose isurl is false is
                            // used. If none exists the call throws, so at least one such category
                            // must be present.
                            lb_category category = Category.Get(provider).FirstOrDefault(c => c.isurl == false);
                            if (category != null)
                                blog.categoryid = category.id;
                            else
                                throw new Exception("请先添加分类.");
                        }

                        // The body is saved in both intro and content without RemovePath, so any
                        // absolute links the client sends are stored as they are.
                        blog.posttime = DateTime.Now;
                        blog.intro = post.description;
                        blog.content = post.description;
                        // publish maps directly to isshow.
                        blog.isshow = publish;
                        blog.postuser = user.name;
                        blog.title = post.title;

                        //可以接收邮件
                        blog.mails = user.id + "|";

                        //为原创
                        blog.come = "本站原创";
                        blog.comeurl = Config.Get(provider).url;

                        //初始点击为0
                        blog.hits = 0;
                        // Cache entries are cleared only after the insert, so reloaded lists and
                        // the calendar for the post's year and month include the new post.
                        Blog.Insert(provider, blog);

                        BeldeRia.Service.Cache.ObjectCache.RegexRemove(".*blog.*");
                        BeldeRia.Service.Cache.CalendarCache.Delete(blog.posttime.Year, blog.posttime.Month);

                        // 新日志的id最大, 即id上限之前的那一篇 (草稿不在显示的列表里)
                        return Blog.GetAbout(provider, int.MaxValue).First.id.ToString();
                    }
                }
                // Returned for failed login or missing Post permission.
                return "0";
            }

        }

        /// <summary>
        /// Requires the Upload flag. It saves the bytes to the configured upload path, records an
        /// lb_file row and returns an absolute file URL.
        /// </summary>
        public UrlData newMediaObject(string blogid, string username, string password, FileData file)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    Authority userAuthor = new Authority();
                    userAuthor.Fill(user.usertype.competence);

                    if (userAuthor.Upload)
                    {
                        // UploadSize is counted in kilobytes here. With UploadSize 200 the limit
                        // is 204800 bytes, and a 204801-byte file throws.
                        if (file.bits.Length > userAuthor.UploadSize * 1024)
                            throw new Exception("上传文件大小超过限制.");

                        // Keeps only the part after the last '/'. For "a/b/pic.png" this gives
                        // "pic.png". A name with no slash has LastIndexOf -1, so Substring(0)
                        // keeps it whole.
                        var postFile = new PostFile(file.name.Substring(file.name.LastIndexOf('/') + 1), file.type, file.bits);
                        FileUpload fileUpload = new FileUpload(new HttpContextWrapper(this.Context));
                        // MaxLength is given UploadSize without the multiplication by 1024 used in
                        // the check above.
                        fileUpload.MaxLength = userAuthor.UploadSize;
                        fileUpload.UploadPath = Config.Get(provider).uploadpath;
                        fileUpload.Save(postFile);

                        lb_file newFile = new lb_file()
                        {
                            hits = 0,
                            name = fileUpload.SaveName,
                            intro = fileUpload.PostName,
                            path = fileUpload.SavePath,
                            time = DateTime.Now,
                            type = fileUpload.ExtName
                        };

                        // The returned URL uses the id of the first entry from File.Get(provider,
                        // 1, 1), read after the insert, not an id coming from the insert itself.
                        File.Insert(provider, newFile);
                        lb_file saveFile = File.Get(provider, 1, 1)[0];
                        return new UrlData()
                        {
                            url = ReplacePath(provider, Url.Action("file", "blog", new { id = saveFile.id }))
                        };
                    }
                }
                // On failed login or missing Upload permission, the site logo URL is returned in
                // place of an error.
                return new UrlData()
                {
                    url = ReplacePath(provider, Config.Get(provider).logo)
                };
            }
        }

        /// <summary>
        /// Requires the Edit flag, and returns true as soon as Blog.Delete returns, without
        /// checking that the post existed.
        /// </summary>
        public bool deletePost(string appKey, string postid, string username, string password, bool publish)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);

                if (user != null && user.password == Text.ToMD5(password))
                {
                    Authority authority = new Authority();
                    authority.Fill(user.usertype.competence);
                    if (authority.Edit)
                    {
                        int blogId = ConvertBlogID(postid);
                        // A non-numeric postid is passed on as 0.
                        Blog.Delete(provider, blogId);
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion



        #region IBlogger 成员

        /// <summary>
        /// The site is always described as one blog, built from the configuration row whatever user
        /// logs in.
        /// </summary>
        public CookComputing.Blogger.BlogInfo[] getUsersBlogs(string appKey, string username, string password)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    // Config.Get is called three times, once for each field.
                    CookComputing.Blogger.BlogInfo info = new CookComputing.Blogger.BlogInfo()
                    {
                        blogid = Config.Get(provider).id.ToString(),
                        blogName = Config.Get(provider).title,
                        url = Config.Get(provider).url
                    };
                    return new CookComputing.Blogger.BlogInfo[] { info };
                }
                return null;
            }
        }

        #endregion
    }
}
