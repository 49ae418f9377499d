/*
 * Exposes the blog over XML-RPC for editors that use the IMetaWeblogOffice2k7 contract, plus the
 * Blogger calls for listing blogs and deleting posts. Every public method opens a provider with
 * CreateProvider in a using block. It then checks the user with nested tests, first that the user
 * exists and then that the stored password equals the MD5 of the supplied one. Write calls then
 * check an Authority filled from the user type's competence. Outgoing bodies and file links go
 * through ReplacePath to become absolute against the configured site URL, and editPost strips that
 * prefix again with RemovePath. On failed authentication or permission, methods return an empty
 * Post, false, null, "0" or the logo URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;
using System.Web;
using CookComputing.XmlRpc;
using CookComputing.MetaWeblog;
using BeldeRia.Data;
using BeldeRia.Utility;
using BeldeRia.Entity;
using CookComputing.Blogger;
using System.Web.Caching;
using System.Web.Mvc;
using System.Web.UI;
using System.IO;
using System.Web.Routing;
using BeldeRia.Service.Mvc;
using BeldeRia.Service.Cache;

namespace BeldeRia.Service.WebService.MetaBlog {
    /// <summary>
    /// newMediaObject takes an int blogid to match IMetaWeblogOffice2k7.
    /// </summary>
    public class MetaBlogApiOffice2k7 : XmlRpcService, IMetaWeblogOffice2k7, IBlogger {
        /// <summary>
        /// Cached helper built on first use of Url and reused for the rest of the request.
        /// </summary>
        private UrlHelper url;

        public MetaBlogApiOffice2k7() {

        }

        /// <summary>
        /// The caller owns the opened provider and must dispose it.
        /// </summary>
        protected IDbProvider CreateProvider() {
            IDbProvider provider = ProviderManager.Factory.CreateDbProvider();
            provider.Open();
            return provider;
        }

        /// <summary>
        /// int.TryParse leaves 0 on failure, so "17" gives 17 while "x" or null give 0, and that 0
        /// is used as the id.
        /// </summary>
        private int ConvertBlogID(string id) {
            int _id;
            int.TryParse(id, out _id);
            return _id;
        }

        /// <summary>
        /// Wraps the current HttpContext with empty RouteData, so generated URLs depend only on the
        /// route table and the values passed in.
        /// </summary>
        protected UrlHelper Url {
            get {
                if (url == null) {
                    url = new UrlHelper(new RequestContext(new HttpContextWrapper(Context), new RouteData()));
                }
                return url;
            }
        }

        /// <summary>
        /// For a site URL "S/", src="/skins becomes src="S/skins, and the file-action path A
        /// becomes "S" followed by A.
        /// </summary>
        protected string ReplacePath(IDbProvider provider, string text) {
            string action = Url.Action("file", "blog");
            string url = Config.Get(provider).url;
            //替换
            if (string.IsNullOrEmpty(url)) {
                url = string.Empty;
            }

            if (url.EndsWith("/")) {
                url = url.Substring(0, url.Length - 1);
            }

            StringBuilder sb = new StringBuilder(text);
            // Only double-quoted src attributes beginning with /skins are matched.
            sb.Replace("src=\"/skins", string.Format("src=\"{0}/skins", url));
            // Prefixes every occurrence of the action path, wherever it appears in the text.
            sb.Replace(action, url + action);
            return sb.ToString();
        }

        /// <summary>
        /// Called in editPost on incoming HTML to turn links built by ReplacePath back into
        /// root-relative form before saving.
        /// </summary>
        protected string RemovePath(IDbProvider provider, string text) {
            string action = Url.Action("file", "blog");
            string url = Config.Get(provider).url;
            if (string.IsNullOrEmpty(url)) {
                url = string.Empty;
            }
            // Adding the slash makes the skins pattern "src=\"S/skins"; an empty URL becomes "/"
            // and that replacement then changes nothing.
            if (!url.EndsWith("/")) {
                url += "/";
            }

            StringBuilder sb = new StringBuilder(text);
            // Turns absolute skin sources for this site back into src="/skins.
            sb.Replace(string.Format("src=\"{0}skins", url), "src=\"/skins");
            // Matches the site URL, including its trailing slash, directly followed by the action
            // path.
            sb.Replace(url + action, action);
            return sb.ToString();
        }
        #region IMetaWeblog 成员

        /// <summary>
        /// The empty Post returned at the end covers both failed login and an unknown id.
        /// </summary>
        public Post getPost(string postid, string username, string password) {
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                // The user must exist before its password is compared, and the password must match
                // MD5 of the plain value.
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        int id = ConvertBlogID(postid);
                        var post = Blog.Get(provider, id);
                        if (post != null) {
                            return new Post {
                                categories = new string[] { post.Category.name },
                                dateCreated = post.posttime,
                                description = ReplacePath(provider, post.content),
                                enclosure = new Enclosure(),
                                link = Url.Action("view", "blog", new { id = post.id.ToString() }),
                                permalink = Url.Action("view", "blog", new { id = post.id.ToString() }),
                                postid = post.id.ToString(),
                                title = post.title,
                                userid = post.postuser,
                                source = new Source()
                            };
                        }
                    }
                // Clients get an empty structure here, not a fault.
                return new Post();
            }
        }

        /// <summary>
        /// Requires the Edit flag. The publish argument is not used, so visibility stays as stored.
        /// </summary>
        public object editPost(string postid, string username, string password, Post post, bool publish) {
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        var authority = new User.Authority();
                        // Competence on the user type decides the permission flags read below.
                        authority.Fill(user.usertype.competence);
                        if (authority.Edit) {
                            int id = ConvertBlogID(postid);
                            var blog = Blog.Get(provider, id);

                            if (blog != null) {
                                // Only the first category name is used. If it matches none, the
                                // post keeps its current category.
                                if (post.categories != null && post.categories.Length > 0) {
                                    var categories = Category.Get(provider);
                                    lb_category category = categories.FirstOrDefault(c => c.name == post.categories[0]);
                                    if (category != null) {
                                        blog.categoryid = category.id;
                                    }
                                }

                                // The incoming description is normalized with RemovePath before it
                                // overwrites the body.
                                blog.content = RemovePath(provider, post.description);
                                blog.title = post.title;

                                Blog.Update(provider, blog);
                                return true;
                            }
                        }
                    }
                // Same result for bad credentials, missing Edit permission or an unknown post.
                return false;
            }
        }

        /// <summary>
        /// 获得分类
        /// </summary>
        /// <param name="blogid"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public CategoryInfo[] getCategories(string blogid, string username, string password) {
            // blogid is not read; all categories are returned, with list and RSS URLs built from
            // each id.
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        var categories = Category.Get(provider);
                        var categoryInfos = new List<CategoryInfo>();
                        foreach (var c in categories) {
                            var info = new CategoryInfo {
                                title = c.name,
                                categoryid = c.id.ToString(),
                                description = c.name,
                                htmlUrl = Url.Action("list", "blog", new { id = c.id.ToString() }),
                                rssUrl = Url.Action("rss", "blog", new { id = c.id.ToString() })
                            };

                            categoryInfos.Add(info);
                        }
                        return categoryInfos.ToArray();
                    }
                // Null is the failed-login result.
                return null;
            }
        }

        /// <summary>
        /// postid is not read. Posts are mapped the same way as in getPost.
        /// </summary>
        public Post[] getRecentPosts(string postid, string username, string password, int numberOfPosts) {
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        // Asks for numberOfPosts entries on page 1, limited to the Show state.
                        var blogs = Blog.Get(provider, numberOfPosts, 1, BlogState.Show);
                        var posts = new List<Post>();
                        foreach (var blog in blogs) {
                            var post = new Post {
                                categories = new string[] { blog.Category.name },
                                dateCreated = blog.posttime,
                                description = ReplacePath(provider, blog.content),
                                enclosure = new Enclosure(),
                                link = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                                permalink = Url.Action("view", "blog", new { id = blog.id.ToString() }),
                                postid = blog.id.ToString(),
                                title = blog.title,
                                userid = blog.postuser,
                                source = new Source()
                            };

                            posts.Add(post);
                        }
                        return posts.ToArray();
                    }
                return null;
            }
        }

        /// <summary>
        /// Requires the Post flag. A named category must exist or the call throws, and with no name
        /// the first non-URL category is used.
        /// </summary>
        public string newPost(string postid, string username, string password, Post post, bool publish) {
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        var authority = new User.Authority();
                        authority.Fill(user.usertype.competence);
                        if (authority.Post) {
                            int id = ConvertBlogID(postid);

                            var blog = new lb_blog();
                            // Only the first category the client sends is looked at.
                            if (post.categories != null && post.categories.Length > 0) {
                                var categories = Category.Get(provider);
                                lb_category category = categories.FirstOrDefault(c => c.name == post.categories[0]);
                                if (category != null) {
                                    blog.categoryid = category.id;
                                } else {
                                    throw new Exception("未找到该分类");
                                }
                            } else {
                                // With no category given, the first category whose isurl is false
                                // is used; if there is none the call fails with an exception.
                                var category = Category.Get(provider).FirstOrDefault(c => c.isurl == false);
                                if (category != null) {
                                    blog.categoryid = category.id;
                                } else {
                                    throw new Exception("请先添加分类.");
                                }
                            }

                            // The description is stored unchanged as both intro and content, with
                            // no RemovePath.
                            blog.posttime = DateTime.Now;
                            blog.intro = post.description;
                            blog.content = post.description;
                            // publish is copied to isshow.
                            blog.isshow = publish;
                            blog.postuser = user.name;
                            blog.title = post.title;
                            blog.mails = user.id + "|";
                            blog.come = "本站原创";
                            blog.comeurl = Config.Get(provider).url;
                            blog.hits = 0;
                            Blog.Insert(provider, blog);
                            // Runs after the insert, so cached blog data and the calendar for the
                            // new post's month are rebuilt with it included.
                            ObjectCache.RegexRemove(".*blog.*");
                            CalendarCache.Delete(blog.posttime.Year, blog.posttime.Month);
                            // 新日志的id最大, 即id上限之前的那一篇 (草稿不在显示的列表里)
                            return Blog.GetAbout(provider, int.MaxValue).First.id.ToString();
                        }
                    }
                // "0" tells the client no post was created.
                return "0";
            }
        }

        /// <summary>
        /// Requires the Upload flag. It saves the file, inserts an lb_file record and returns the
        /// absolute file URL, or the logo URL when access is refused.
        /// </summary>
        public UrlData newMediaObject(int blogid, string username, string password, FileData file) {
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        var authority = new User.Authority();
                        authority.Fill(user.usertype.competence);
                        if (authority.Upload) {
                            // UploadSize is in kilobytes. With UploadSize 100 the limit is 102400
                            // bytes, and a larger payload throws.
                            if (file.bits.Length > authority.UploadSize * 1024) {
                                throw new Exception("上传文件大小超过限制.");
                            }

                            // The client's file name is passed on unchanged, including any path
                            // part.
                            PostFile postFile = new PostFile(file.name, file.type, file.bits);

                            FileUpload upload = new FileUpload();
                            // Here MaxLength is given in bytes, matching the check above.
                            upload.MaxLength = authority.UploadSize * 1024;
                            upload.UploadPath = Config.Get(provider).uploadpath;
                            upload.Save(postFile);

                            lb_file fileEntity = new lb_file {
                                hits = 0,
                                name = upload.SaveName,
                                intro = upload.PostName,
                                path = upload.SavePath,
                                time = DateTime.Now,
                                type = upload.Type
                            };

                            File.Insert(provider, fileEntity);

                            // The URL is built from the first entry of File.Get(provider, 1, 1)
                            // read after the insert.
                            lb_file individual = File.Get(provider, 1, 1)[0];

                            return new UrlData {
                                url = ReplacePath(provider, Url.Action("file", "blog", new { id = individual.id }))
                            };
                        }
                    }
                // Refused uploads still get a URL, the site logo passed through ReplacePath.
                return new UrlData { url = ReplacePath(provider, Config.Get(provider).logo) };
            }
        }

        #endregion

        #region IBlogger

        /// <summary>
        /// Requires the Edit flag. It returns true once Blog.Delete returns, whether or not a post
        /// had that id.
        /// </summary>
        public bool deletePost(string appKey, string postid, string username, string password, bool publish) {
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        var authority = new User.Authority();
                        authority.Fill(user.usertype.competence);
                        if (authority.Edit) {
                            int id = ConvertBlogID(postid);
                            Blog.Delete(provider, id);
                            return true;
                        }
                    }

                return false;
            }
        }

        /// <summary>
        /// Always returns one entry describing the whole site from its configuration, read with
        /// three Config.Get calls.
        /// </summary>
        public BlogInfo[] getUsersBlogs(string appKey, string username, string password) {
            using (IDbProvider provider = CreateProvider()) {
                var user = BlogUser.Get(provider, username);
                if (user != null)
                    if (user.password == password.ToMD5()) {
                        var blogInfo = new BlogInfo {
                            blogid = Config.Get(provider).id.ToString(),
                            blogName = Config.Get(provider).title,
                            url = Config.Get(provider).url
                        };

                        return new BlogInfo[] { blogInfo };
                    }
                return null;
            }
        }

        #endregion
    }
}
