/*
 * Implements the same MetaWeblog and Blogger XML-RPC calls against IMetaWeblogOffice2k7, whose
 * newMediaObject takes the blog id as an int. Each call opens a provider with CreateProvider and
 * authenticates by comparing the stored password with the MD5 of the given one. Calls that write
 * also check the user type's competence. The provider is disposed on every path, through using or
 * try/finally. ReplacePath and RemovePath convert skin and upload links between site-relative and
 * absolute form, so content sent out can come back and be stored relative again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using CookComputing.MetaWeblog;
using CookComputing.Blogger;
using BeldeRia.Core.Service;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;
using BeldeRia.Core.Data;
using BeldeRia.Core.Mvc;

namespace BeldeRia.Core.WebService.MetaBlog
{
    using System.Web.Mvc;
    using Category = BeldeRia.Core.Service.Category;
    using System.Web.Routing;
    public class MetaBlogApiOffice2k7 : CookComputing.XmlRpc.XmlRpcService, IMetaWeblogOffice2k7, IBlogger
    {
        /// <summary>
        /// UrlHelper
        /// </summary>
        UrlHelper url;

        #region 提供数据库访问

        /// <summary>
        /// Opens the provider before returning it; the caller must dispose it, and each method
        /// below does.
        /// </summary>
        protected IDbProvider CreateProvider()
        {
            IDbProvider provider = ProviderManager.Factory.CreateDbProvider();
            provider.Open();
            return provider;
        }

        #endregion

        #region 静态私有方法

        /// <summary>
        /// When parsing fails TryParse leaves result at 0, so "abc" or an empty id becomes 0 and
        /// post 0 is looked up.
        /// </summary>
        int ConvertBlogID(string id)
        {
            int result;
            int.TryParse(id, out result);
            return result;
        }

        #endregion

        /// <summary>
        /// Creates one UrlHelper per instance on first use, from the request context and an empty
        /// RouteData; later Action calls reuse it.
        /// </summary>
        protected UrlHelper Url
        {
            get
            {
                if (url == null)
                    url = new UrlHelper(new RequestContext(new HttpContextWrapper(Context), new RouteData()));
                return url;
            }
        }

        /// <summary>
        /// Example with configured url "root/" and action path P: the url is trimmed to "root",
        /// src="/skins/x.png" becomes src="root/skins/x.png", and each P becomes "root" followed by
        /// P. An empty or null url leaves the text unchanged.
        /// </summary>
        protected string ReplacePath(IDbProvider provider, string text)
        {
            string path = Url.Action("file", "blog");
            string skinRoot = Config.Get(provider).url;
            if (string.IsNullOrEmpty(skinRoot)) skinRoot = string.Empty;
            if (skinRoot.EndsWith("/")) skinRoot = skinRoot.Substring(0, skinRoot.Length - 1);

            StringBuilder sb = new StringBuilder(text);
            sb.Replace("src=\"/skins", string.Format("src=\"{0}/skins", skinRoot));
            sb.Replace(path, skinRoot + path);
            return sb.ToString();
        }

        /// <summary>
        /// Reverses ReplacePath: url "root" becomes "root/", src="root/skins becomes src="/skins,
        /// and "root" plus P becomes P again, since TrimEnd removes the slash just added. With an
        /// empty url the root is "/", and both replacements map the text to itself.
        /// </summary>
        protected string RemovePath(IDbProvider provider, string text)
        {
            string path = Url.Action("file", "blog");
            string skinRoot = Config.Get(provider).url;
            if (string.IsNullOrEmpty(skinRoot)) skinRoot = string.Empty;
            if (!skinRoot.EndsWith("/")) skinRoot = skinRoot + "/";

            StringBuilder sb = new StringBuilder(text);
            sb.Replace(string.Format("src=\"{0}skins", skinRoot), "src=\"/skins");
            sb.Replace(skinRoot.TrimEnd('/') + path, path);
            return sb.ToString();
        }

        #region IMetaWeblogOffice2k7 Members

        /// <summary>
        /// Any failure, whether a bad login or a missing post, falls through to default(Post) after
        /// the provider has been disposed.
        /// </summary>
        public Post getPost(string postid, string username, string password)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    int id = this.ConvertBlogID(postid);
                    lb_blog blog = Blog.Get(provider, id);
                    if (blog != null)
                    {
                        // Maps the stored post to the wire format: its one category, content with
                        // absolute links, the same view URL as link and permalink, and the id as a
                        // string.
                        Post post = new Post
                        {
                            categories = new string[] { blog.Category.name },
                            dateCreated = blog.posttime,
                            description = this.ReplacePath(provider, blog.content),
                            enclosure = new Enclosure(),
                            link = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            permalink = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            postid = blog.id.ToString(),
                            title = blog.title,
                            userid = blog.postuser,
                            source = new Source()
                        };
                        return post;
                    }
                }
            }
            return default(Post);
        }

        /// <summary>
        /// try/finally disposes the provider just as a using block would, including when Update or
        /// the cache call throws.
        /// </summary>
        public object editPost(string postid, string username, string password, Post post, bool publish)
        {
            IDbProvider provider = CreateProvider();
            try
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    User.Authority authority = new BeldeRia.Core.User.Authority();
                    authority.Fill(user.usertype.competence);

                    // Editing needs the Edit right taken from the user type's competence.
                    if (authority.Edit)
                    {
                        int id = this.ConvertBlogID(postid);
                        lb_blog blog = Blog.Get(provider, id);
                        if (blog != null)
                        {
                            // The first category name changes the category only when it matches an
                            // existing name; otherwise the old category stays.
                            if (post.categories != null && post.categories.Length > 0)
                            {
                                IList<lb_category> category = Category.Get(provider);
                                lb_category model = category.FirstOrDefault(c => c.name == post.categories[0]);
                                if (model != null)
                                    blog.categoryid = model.id;
                            }
                            // Stored content is made site-relative, so ReplacePath can rebuild
                            // absolute links later from whatever url is configured.
                            blog.content = this.RemovePath(provider, post.description);
                            blog.title = post.title;
                            Blog.Update(provider, blog);
                            // Removes cache entries matching the blog pattern so the edited post
                            // is not served from an old cached copy.
                            BeldeRia.Core.Cache.ObjectCache.RegexRemove(".*blog.*");
                            return true;
                        }
                    }
                }
                return false;
            }
            finally
            {
                if (provider != null) provider.Dispose();
            }
        }

        /// <summary>
        /// Maps every category to a CategoryInfo with the name as title and description; here the
        /// list and rss URLs carry the category id as the id route value. Returns null on a bad
        /// login.
        /// </summary>
        public CategoryInfo[] getCategories(string blogid, string username, string password)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    IList<lb_category> list = Category.Get(provider);
                    IList<CategoryInfo> array = new List<CategoryInfo>();
                    foreach (var category in list)
                    {
                        CategoryInfo info = new CategoryInfo()
                        {
                            title = category.name,
                            categoryid = category.id.ToString(),
                            description = category.name,
                            htmlUrl = Url.Action("list", "blog", new { id = category.id.ToString() }),
                            rssUrl = Url.Action("rss", "blog", new { id = category.id.ToString() })
                        };
                        array.Add(info);
                    }
                    return array.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Passes numberOfPosts, 1 and BlogState.Show to the blog service and maps each result as
        /// getPost does; returns null on a bad login.
        /// </summary>
        public Post[] getRecentPosts(string postid, string username, string password, int numberOfPosts)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    IList<lb_blog> list = Blog.Get(provider, numberOfPosts, 1, BlogState.Show);
                    IList<Post> array = new List<Post>();
                    foreach (var blog in list)
                    {
                        Post post = new Post
                        {
                            categories = new string[] { blog.Category.name },
                            dateCreated = blog.posttime,
                            description = this.ReplacePath(provider, blog.content),
                            enclosure = new Enclosure(),
                            link = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            permalink = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                            postid = blog.id.ToString(),
                            title = blog.title,
                            userid = blog.postuser,
                            source = new Source()
                        };
                        array.Add(post);
                    }
                    return array.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the new post id as a string, or "0" on a bad login or a missing Post right; an
        /// unusable category throws instead of returning.
        /// </summary>
        public string newPost(string postid, string username, string password, Post post, bool publish)
        {
            IDbProvider provider = CreateProvider();
            try
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    User.Authority authority = new BeldeRia.Core.User.Authority();
                    authority.Fill(user.usertype.competence);
                    if (authority.Post)
                    {
                        int _postid = this.ConvertBlogID(postid);
                        lb_blog blog = new lb_blog();
                        // A category name sent by the client must match an existing one or the
                        // call throws. With none sent, the first category whose isurl is false is
                        // used, and if there is none the call throws.
                        if (post.categories != null && post.categories.Length > 0)
                        {
                            IList<lb_category> category = Category.Get(provider);
                            lb_category model = category.FirstOrDefault(c => c.name == post.categories[0]);
                            if (model != null)
                                blog.categoryid = model.id;
                            else throw new Exception("未找到该分类");
                        }
                        else
                        {
                            lb_category model = Category.Get(provider).FirstOrDefault(c => c.isurl == false);
                            if (model != null)
                                blog.categoryid = model.id;
                            else throw new Exception("请先添加分类.");
                        }
                        // posttime decides which calendar month is cleared after the insert.
                        blog.posttime = System.DateTime.Now;
                        // intro holds the description as received, and content holds the same text
                        // with its links made relative.
                        blog.intro = post.description;
                        blog.content = this.RemovePath(provider, post.description);
                        blog.isshow = publish;
                        blog.postuser = user.name;
                        blog.title = post.title;
                        // mails begins with the author's id followed by a bar, e.g. id 3 gives
                        // "3|".
                        blog.mails = user.id + "|";
                        blog.come = "本站原创";
                        blog.comeurl = Config.Get(provider).url;
                        blog.hits = 0;
                        // The insert comes before both cache clears, so rebuilt pages include the
                        // new post.
                        Blog.Insert(provider, blog);
                        BeldeRia.Core.Cache.ObjectCache.RegexRemove(".*blog.*");
                        BeldeRia.Core.Cache.CalendarCache.Delete(blog.posttime.Year, blog.posttime.Month);
                        // 新日志的id最大, 即id上限之前的那一篇 (列表首位可能是置顶日志)
                        return Blog.GetAbout(provider, int.MaxValue).First.id.ToString();
                    }
                }
                return "0";
            }
            finally
            {
                if (provider != null) provider.Dispose();
            }
        }

        /// <summary>
        /// On a bad login or without the Upload right, returns the configured logo URL made
        /// absolute rather than null.
        /// </summary>
        public UrlData newMediaObject(int blogid, string username, string password, FileData file)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    User.Authority authority = new BeldeRia.Core.User.Authority();
                    authority.Fill(user.usertype.competence);

                    if (authority.Upload)
                    {
                        // The limit is UploadSize kilobytes: UploadSize 200 allows 204800 bytes,
                        // and one byte more throws before anything is saved.
                        if (file.bits.Length > authority.UploadSize * 1024)
                            throw new Exception("上传文件大小超过限制.");

                        // The client's file name is passed on whole, with any '/' parts kept.
                        PostFile postFile = new PostFile(file.name, file.type, file.bits);
                        BeldeRia.Core.Mvc.FileUpload fileUpload = new BeldeRia.Core.Mvc.FileUpload();
                        // The upload component repeats the same UploadSize limit, and the target
                        // folder comes from configuration.
                        fileUpload.MaxLength = authority.UploadSize;
                        fileUpload.UploadPath = BeldeRia.Core.Service.Config.Get(provider).uploadpath;
                        fileUpload.Save(postFile);
                        // Built after Save because the name, path and type come from what Save
                        // chose.
                        var model = new lb_file()
                        {
                            hits = 0,
                            name = fileUpload.SaveName,
                            intro = fileUpload.PostName,
                            path = fileUpload.SavePath,
                            time = DateTime.Now,
                            type = fileUpload.ExtName
                        };
                        BeldeRia.Core.Service.File.Insert(provider, model);
                        // Takes the first item of page 1 with page size 1, and its id forms the
                        // returned file URL.
                        lb_file savedFile = BeldeRia.Core.Service.File.Get(provider, 1, 1)[0];

                        // The file action URL is made absolute by ReplacePath so the editor can
                        // embed it.
                        UrlData data = new UrlData()
                        {
                            url = ReplacePath(provider, Url.Action("file", "blog", new { id = savedFile.id }))
                        };
                        return data;
                    }
                }
                UrlData logoData = new UrlData()
                {
                    url = ReplacePath(provider, Config.Get(provider).logo)
                };
                return logoData;
            }
        }

        /// <summary>
        /// Deletion uses the Edit right and returns true after calling Blog.Delete with the parsed
        /// id, without loading the post first; it returns false on a bad login or a missing right.
        /// </summary>
        public bool deletePost(string appKey, string postid, string username, string password, bool publish)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    User.Authority authority = new BeldeRia.Core.User.Authority();
                    authority.Fill(user.usertype.competence);

                    if (authority.Edit)
                    {
                        int id = this.ConvertBlogID(postid);
                        Blog.Delete(provider, id);
                        BeldeRia.Core.Cache.ObjectCache.RegexRemove(".*blog.*");
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns one BlogInfo built from the site configuration's id, title and url; returns null
        /// on a bad login.
        /// </summary>
        public BlogInfo[] getUsersBlogs(string appKey, string username, string password)
        {
            using (IDbProvider provider = CreateProvider())
            {
                lb_user user = BlogUser.Get(provider, username);
                if (user != null && user.password == Text.ToMD5(password))
                {
                    BlogInfo info = new BlogInfo()
                    {
                        blogid = Config.Get(provider).id.ToString(),
                        blogName = Config.Get(provider).title,
                        url = Config.Get(provider).url
                    };
                    return new BlogInfo[] { info };
                }
                return null;
            }
        }

        #endregion
    }
}
