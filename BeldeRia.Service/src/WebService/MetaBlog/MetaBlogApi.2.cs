/*
 * Exposes the blog over XML-RPC through the CookComputing MetaWeblog and Blogger interfaces. Every
 * call opens its own database provider, which a using block disposes, then looks the user up by
 * name and compares the stored password with the MD5 digest of the one sent. Posting, editing,
 * deleting and uploading also fill an Authority from the user's group and check one flag. Post
 * bodies go out with site-relative skin and file paths made absolute by ReplacePath, and edited
 * bodies come back through RemovePath. Failed checks return an empty post, null, false, "0" or the
 * logo URL instead of raising a fault, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using CookComputing.XmlRpc;
using Entity = BeldeRia.Entity;
using BeldeRia.Utility;
using BeldeRia.Service.User;
using System.Web.Mvc;
using System.Web.Routing;
using CookComputing.Blogger;
using CookComputing.MetaWeblog;

namespace BeldeRia.Service.WebService.MetaBlog
{
    public class MetaBlogApi : XmlRpcService, IMetaWeblog, IBlogger
    {
        public MetaBlogApi()
        { }

        private UrlHelper url;

        /// <summary>
        /// The caller owns the opened provider and must dispose it; each interface method does so
        /// with a using block.
        /// </summary>
        protected BeldeRia.Data.IDbProvider CreateProvider()
        {
            var provider = Data.ProviderManager.Factory.CreateDbProvider();
            provider.Open();
            return provider;
        }

        /// <summary>
        /// 转换BlogID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private int ConvertBlogID(string id)
        {
            // A non-numeric id leaves result at 0 instead of throwing, so the following lookup
            // searches for id 0.
            int result;
            int.TryParse(id, out result);
            return result;
        }

        /// <summary>
        /// URL帮助对象
        /// </summary>
        protected UrlHelper Url
        {
            get
            {
                // Built lazily once per service instance from the current request context and
                // empty route data, and reused for every URL this instance generates.
                if (this.url == null)
                {
                    this.url = new UrlHelper(new RequestContext(new HttpContextWrapper(Context), new RouteData()));
                }
                return this.url;
            }
        }

        /// <summary>
        /// 替换文本中的路径
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        protected string ReplacePath(Data.IDbProvider provider, string text)
        {
            // The URL of the blog file action is the marker used to find uploaded-file links in
            // post bodies.
            string filePath = this.Url.Action("file", "blog");
            string url = Config.Get(provider).url;
            // With no configured url the prefix is empty, and both replacements below leave the
            // text unchanged.
            if (string.IsNullOrEmpty(url))
                url = string.Empty;

            // A trailing slash is dropped so that joining with paths that begin with a slash gives
            // a single slash. For example, with a configured url U/, src="/skins/a.png" becomes
            // src="U/skins/a.png".
            if (url.EndsWith("/"))
                url = url.Substring(0, url.Length - 1);
            StringBuilder sb = new StringBuilder(text);
            sb.Replace("src=\"/skins", string.Format("src=\"{0}/skins", url));
            sb.Replace(filePath, url + filePath);
            return sb.ToString();
        }

        /// <summary>
        /// 删除文本中的路径
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        protected string RemovePath(Data.IDbProvider provider, string text)
        {
            string filePath = this.Url.Action("file", "blog");
            string url = Config.Get(provider).url;
            if (string.IsNullOrEmpty(url))
                url = string.Empty;

            // Here the url is made to end in a slash so the skins pattern matches what ReplacePath
            // produced, and src="U/skins turns back into src="/skins.
            if (!url.EndsWith("/"))
                url += "/";

            StringBuilder sb = new StringBuilder(text);
            sb.Replace(string.Format("src=\"{0}skins", url), "src=\"/skins");
            sb.Replace(url + filePath, filePath);
            return sb.ToString();
        }

        #region IMetaWeblog 成员
        /// <summary>
        /// 获取一条指定博客
        /// </summary>
        /// <param name="postid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public CookComputing.MetaWeblog.Post getPost(string postid, string username, string password)
        {
            // Every failed step (unknown user, wrong password or unknown post) falls through to an
            // empty Post.
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        // Post ids arrive as strings, and a non-numeric one becomes 0.
                        int blogID = this.ConvertBlogID(postid);
                        var blog = Blog.Get(provider, blogID);
                        if (blog != null)
                        {
                            // Only the first category name is sent, and link and permalink hold
                            // the same view URL.
                            Post post = new Post
                            {
                                categories = new string[] { blog.Category.name },
                                dateCreated = blog.posttime,
                                description = this.ReplacePath(provider, blog.content),
                                enclosure = new Enclosure(),
                                link = this.Url.Action("view", "blog", new { id = blog.id.ToString() }),
                                permalink = this.Url.Action("view", "blog", new { id = blog.id.ToString() }),
                                postid = blog.id.ToString(),
                                title = blog.title,
                                userid = blog.postuser,
                                source = new Source()
                            };
                            return post;
                        }
                    }
                }
            }

            return new Post();
        }
        /// <summary>
        /// 获取最近博客列表
        /// </summary>
        /// <param name="postid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="numberOfPosts"></param>
        /// <returns></returns>
        public CookComputing.MetaWeblog.Post[] getRecentPosts(string postid, string username, string password, int numberOfPosts)
        {
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        // Passes numberOfPosts and 1 together with BlogState.Show, so only shown
                        // posts come back. Each one is converted the same way as in getPost.
                        var blogs = Blog.Get(provider, numberOfPosts, 1, Entity.BlogState.Show);
                        var posts = new List<Post>();
                        foreach (var blog in blogs)
                        {
                            Post post = new Post
                            {
                                categories = new string[] { blog.Category.name },
                                dateCreated = blog.posttime,
                                description = this.ReplacePath(provider, blog.content),
                                enclosure = new Enclosure(),
                                link = this.Url.Action("view", "blog", new { id = blog.id.ToString() }),
                                permalink = this.Url.Action("view", "blog", new { id = blog.id.ToString() }),
                                postid = blog.id.ToString(),
                                title = blog.title,
                                userid = blog.postuser,
                                source = new Source()
                            };
                            posts.Add(post);
                        }
                        return posts.ToArray();
                    }
                }
            }

            // A failed check returns null rather than an empty array.
            return null;
        }

        /// <summary>
        /// 修改博客
        /// </summary>
        /// <param name="postid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="post"></param>
        /// <param name="publish"></param>
        /// <returns></returns>
        public object editPost(string postid, string username, string password, CookComputing.MetaWeblog.Post post, bool publish)
        {
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        // Permissions are parsed from the group's competence string, and the Edit
                        // flag must be set for a change to go through.
                        var authority = new Authority();
                        authority.Fill(user.usertype.competence);
                        if (authority.Edit)
                        {
                            int blogID = this.ConvertBlogID(postid);
                            var blog = Blog.Get(provider, blogID);
                            if (blog != null)
                            {
                                // Only the first category is used. A name that matches no category
                                // keeps the post's current category instead of failing.
                                if (post.categories != null && post.categories.Length > 0)
                                {
                                    var cates = Category.Get(provider);
                                    var cate = cates.FirstOrDefault(c => c.name == post.categories[0]);
                                    if (cate != null)
                                        blog.categoryid = cate.id;
                                }
                                // The body is stored with absolute site paths turned back into
                                // relative ones, so the next getPost can rebuild them with
                                // ReplacePath.
                                blog.content = this.RemovePath(provider, post.description);
                                blog.title = post.title;

                                Blog.Update(provider, blog);

                                return true;
                            }
                        }
                    }
                }
                // Any failed check, including a missing post, returns false.
                return false;
            }
        }

        /// <summary>
        /// 获取所有分类
        /// </summary>
        /// <param name="blogid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public CookComputing.MetaWeblog.CategoryInfo[] getCategories(string blogid, string username, string password)
        {
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        // Each category's id serves as the route id for both its list page and its
                        // RSS feed. The category name is used for both title and description.
                        var cates = Category.Get(provider);
                        var categories = new List<CategoryInfo>();
                        foreach (var cate in cates)
                        {
                            CategoryInfo category = new CategoryInfo();
                            category.title = cate.name;
                            category.categoryid = cate.id.ToString();
                            category.description = cate.name;
                            category.htmlUrl = this.Url.Action("list", "blog", new { id = cate.id.ToString() });
                            category.rssUrl = this.Url.Action("rss", "blog", new { id = cate.id.ToString() });
                            categories.Add(category);
                        }
                        return categories.ToArray();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 新建博客
        /// </summary>
        /// <param name="postid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="post"></param>
        /// <param name="publish"></param>
        /// <returns></returns>
        public string newPost(string postid, string username, string password, CookComputing.MetaWeblog.Post post, bool publish)
        {
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        var authority = new Authority();
                        authority.Fill(user.usertype.competence);
                        // Creating a post requires the Post flag from the user's group.
                        if (authority.Post)
                        {
                            int blogID = this.ConvertBlogID(postid);
                            var blog = new BeldeRia.Entity.lb_blog();
                            // An unknown first category aborts with an exception. With no category
                            // given, the first category whose isurl is false is used, and if there
                            // is none an exception asks for one to be added.
                            if (post.categories != null && post.categories.Length > 0)
                            {
                                var cates = Category.Get(provider);
                                var cate = cates.FirstOrDefault(c => c.name == post.categories[0]);
                                if (cate != null)
                                    blog.categoryid = cate.id;
                                else
                                    throw new Exception("未找到该分类");
                            }
                            else
                            {
                                var cate = Category.Get(provider).FirstOrDefault(c => !c.isurl);
                                if (cate != null)
                                    blog.categoryid = cate.id;
                                else
                                    throw new Exception("请先添加分类.");
                            }
                            blog.posttime = DateTime.Now;
                            // Intro and content both take the description exactly as sent; it does
                            // not go through RemovePath as editPost's does.
                            blog.intro = post.description;
                            blog.content = post.description;
                            blog.isshow = publish;
                            blog.postuser = user.name;
                            blog.title = post.title;
                            // mails holds the author id followed by a '|' separator, so user 7
                            // gives "7|".
                            blog.mails = user.id + "|";
                            blog.come = "本站原创";
                            blog.comeurl = Config.Get(provider).url;
                            blog.hits = 0;

                            Blog.Insert(provider, blog);

                            // Clears every object-cache key matching .*blog.* and the calendar
                            // entry for the post's year and month, so lists and the calendar
                            // include the new post.
                            Cache.ObjectCache.RegexRemove(".*blog.*");
                            Cache.CalendarCache.Delete(blog.posttime.Year, blog.posttime.Month);
                            // 新日志的id最大, 即id上限之前的那一篇 (草稿不在显示的列表里)
                            return Blog.GetAbout(provider, int.MaxValue).First.id.ToString();
                        }
                    }
                }
                // The string "0" tells the client the check failed, instead of raising a fault.
                return "0";
            }
        }

        /// <summary>
        /// 添加附件
        /// </summary>
        /// <param name="blogid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public UrlData newMediaObject(string blogid, string username, string password, FileData file)
        {
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        var authority = new Authority();
                        authority.Fill(user.usertype.competence);
                        if (authority.Upload)
                        {
                            // UploadSize is in kilobytes: the default of 1024 allows 1024 * 1024 =
                            // 1,048,576 bytes, and anything larger throws.
                            if (file.bits.Length > authority.UploadSize * 1024)
                                throw new Exception("上传文件大小超过限制.");
                            // Keeps only the part after the last '/', so "a/b/c.png" gives
                            // "c.png". With no slash, LastIndexOf returns -1, the start index
                            // becomes 0 and the whole name is kept.
                            var postFile = new Service.Mvc.PostFile(file.name.Substring(file.name.LastIndexOf('/') + 1), file.type, file.bits);
                            var fileUpload = new Service.Mvc.FileUpload(new HttpContextWrapper(Context));
                            // The same UploadSize value is handed to FileUpload as its limit, and
                            // the file is saved under the configured upload path.
                            fileUpload.MaxLength = authority.UploadSize;
                            fileUpload.UploadPath = Config.Get(provider).uploadpath;
                            fileUpload.Save(postFile);
                            var newFile = new BeldeRia.Entity.lb_file
                            {
                                hits = 0,
                                name = fileUpload.SaveName,
                                intro = fileUpload.PostName,
                                path = fileUpload.SavePath,
                                time = DateTime.Now,
                                type = fileUpload.ExtName
                            };
                            File.Insert(provider, newFile);
                            // The first item of File.Get(provider, 1, 1) is taken as the file just
                            // inserted, and its file-action URL is made absolute for the client.
                            var uploadFile = File.Get(provider, 1, 1)[0];
                            return new UrlData
                            {
                                url = this.ReplacePath(provider, this.Url.Action("file", "blog", new { id = uploadFile.id }))
                            };
                        }
                    }
                }
                // Without a valid user or the Upload right, the client gets the site logo URL
                // rather than an error.
                return new UrlData
                {
                    url = this.ReplacePath(provider, Config.Get(provider).logo)
                };
            }
        }
        #endregion

        #region IBlogger 成员
        /// <summary>
        /// 删除博客
        /// </summary>
        /// <param name="appKey"></param>
        /// <param name="postid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="publish"></param>
        /// <returns></returns>
        public bool deletePost(string appKey, string postid, string username, string password, bool publish)
        {
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        var authority = new Authority();
                        authority.Fill(user.usertype.competence);
                        // Deleting is gated on the Edit flag of the group's permissions. A
                        // non-numeric id becomes 0 before Blog.Delete is called.
                        if (authority.Edit)
                        {
                            int blogID = this.ConvertBlogID(postid);
                            Blog.Delete(provider, blogID);
                            return true;
                        }
                    }
                }
                // A failed check returns false without deleting anything.
                return false;
            }
        }

        /// <summary>
        /// 获取用户的博客地址
        /// </summary>
        /// <param name="appKey"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public BlogInfo[] getUsersBlogs(string appKey, string username, string password)
        {
            using (var provider = this.CreateProvider())
            {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                {
                    if (user.password == password.ToMD5())
                    {
                        BlogInfo blog = new BlogInfo();
                        // Reports the whole site as a single blog, using the id, title and url
                        // from the site configuration.
                        blog.blogid = Config.Get(provider).id.ToString();
                        blog.blogName = Config.Get(provider).title;
                        blog.url = Config.Get(provider).url;

                        return new BlogInfo[] { blog };
                    }
                }
                return null;
            }
        }

        #endregion
    }
}
