/*
 * Exposes the blog through the XML-RPC MetaWeblog and Blogger interfaces, reading and writing
 * posts, categories and uploaded files in the site database. Each public method opens a provider
 * with CreateProvider inside a using block. It then loads the user by name and compares the stored
 * password with the lowercase MD5 of the supplied one. Write operations also fill an Authority
 * from the user's type and check one permission flag. Post bodies sent out pass through
 * ReplacePath, which turns site-relative skin and file links into absolute ones using the
 * configured site url; incoming bodies pass through RemovePath before being stored. A failed login
 * or permission check returns an empty Post, false, null, "0" or the logo url, depending on the
 * method, instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using CookComputing.Blogger;
using CookComputing.MetaWeblog;
using CookComputing.XmlRpc;
using BeldeRia.Entity;
using BeldeRia.Service.Cache;
using BeldeRia.Service.Utility;
using BeldeRia.Utility;
using System.Linq;
using BeldeRia.Service.Mvc;
using BeldeRia.Data;
using BeldeRia.Service.User;

namespace BeldeRia.Service.WebService.MetaBlog
{
	public class MetaBlogApiOffice2k7 : XmlRpcService, IMetaWeblogOffice2k7, IBlogger
	{
		/// <summary>
		/// Backing field for Url; stays null until the first call that builds a link.
		/// </summary>
		private UrlHelper url = null;
		public MetaBlogApiOffice2k7()
		{
		}

		/// <summary>
		/// Returns a provider that is already open; the caller owns it and must dispose it, which
		/// every method here does with a using block.
		/// </summary>
		protected IDbProvider CreateProvider()
		{
			IDbProvider provider = ProviderManager.Factory.CreateDbProvider();
			provider.Open();
			return provider;
		}

		/// <summary>
		/// TryParse leaves the result at 0 on null or non-numeric text, so "abc" becomes post id 0
		/// and is looked up as such.
		/// </summary>
		private int ConvertBlogID(string id)
		{
			int postId;
			int.TryParse(id, out postId);
			return postId;
		}

		/// <summary>
		/// Built once per service instance from the current HTTP context with an empty RouteData,
		/// so Action calls produce URLs from the route table alone.
		/// </summary>
		protected UrlHelper Url
		{
			get
			{
				if (url == null)
				{
					url = new UrlHelper(new RequestContext(new HttpContextWrapper(Context), new RouteData()));
					
				}
				return url;
			}
		}

		protected string ReplacePath(IDbProvider provider,string text)
		{
			// The file action URL without an id is the part shared by every file link, so
			// replacing it prefixes all of them whatever id follows.
			string url = Url.Action("file", "blog");
			string path = Config.Get(provider).url;
			if (string.IsNullOrEmpty(path)) path = string.Empty;
			// The trailing slash is trimmed so that prefix + "/skins" does not produce a double
			// slash.
			if (path.EndsWith("/")) path = path.Substring(0, path.Length - 1);
			StringBuilder code = new StringBuilder(text);
			code.Replace("src=\"/skins", string.Format("src=\"{0}/skins",path));
			code.Replace(url, path + url);
			return code.ToString();
		}

		/// <summary>
		/// Reverse of ReplacePath, applied to incoming post bodies before they are stored.
		/// </summary>
		protected string RemovePath(IDbProvider provider,string text)
		{
			string url = Url.Action("file", "blog");
			string path = Config.Get(provider).url;
			if (string.IsNullOrEmpty(path)) path = string.Empty;
			if (!path.EndsWith("/")) path += "/";
			StringBuilder code = new StringBuilder(text);
			code.Replace(string.Format("src=\"{0}skins", path), "src=\"/skins");
			code.Replace(path + url, url);
			return code.ToString();
		}
		
		/// <summary>
		/// Returns one post by id. An empty Post object, not null, is returned when the login fails
		/// or the post does not exist.
		/// </summary>
		public Post getPost(string postid, string username, string password)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					int blogId = ConvertBlogID(postid);
					lb_blog blog = Blog.Get(provider, blogId);
					if (blog != null)
					{
						Post result = new Post();
						// A post has a single category, so its name is sent as a one-element
						// array.
						result.categories = new string[] { blog.Category.name };
						result.dateCreated = blog.posttime;
						result.description = ReplacePath(provider,blog.content);
						result.enclosure = new Enclosure();
						
						// Link and permalink are the same relative view URL for the post id.
						result.link = Url.Action("view", "blog", new { id = blog.id.ToString()  });
						result.permalink = Url.Action("view", "blog", new { id = blog.id.ToString() });
						result.postid = blog.id.ToString();
						result.title = blog.title;
						result.userid = blog.postuser;
						result.source = new Source();
						return result;
					}
				}
				return new Post();
			}
		}

		/// <summary>
		/// Needs the Edit right and returns true once Blog.Update runs. It returns false for a bad
		/// login, a missing right or an unknown post.
		/// </summary>
		public object editPost(string postid, string username, string password, Post post, bool publish)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					Authority auth = new Authority();
					auth.Fill(user.usertype.competence);

					if (auth.Edit)
					{
						int blogId = ConvertBlogID(postid);
						lb_blog blog = Blog.Get(provider, blogId);
						if (blog != null)
						{
							// Only the first supplied category name is looked at; if no category
							// has that exact name, the post keeps its old category.
							if (post.categories != null && post.categories.Length > 0)
							{
								lb_category category = Category.Get(provider).FirstOrDefault(c => c.name == post.categories[0]);
								if (category != null) blog.categoryid = category.id;
							}

							// The body is stored with the absolute prefixes stripped, so getPost
							// can add them again for whatever site url is configured later.
							blog.content = RemovePath(provider, post.description);
							blog.title = post.title;
							Blog.Update(provider, blog);
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Lists every category, with its name used as both title and description and its id as a
		/// string. Returns null if the login fails.
		/// </summary>
		public CategoryInfo[] getCategories(string blogid, string username, string password)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					IList<lb_category> categorys = Category.Get(provider);
					IList<CategoryInfo> categoryinfos = new List<CategoryInfo>();
					foreach (lb_category c in categorys)
					{
						CategoryInfo info = new CategoryInfo();
						info.title = c.name;
						info.categoryid = c.id.ToString();
						info.description = c.name;
						info.htmlUrl = Url.Action("list", "blog", new { id = c.id.ToString() });
						info.rssUrl = Url.Action("rss", "blog", new { id = c.id.ToString() });
						categoryinfos.Add(info);
					}
					return categoryinfos.ToArray();
				}
				return null;
			}
		}

		/// <summary>
		/// Maps the first page of shown posts, with numberOfPosts as the page size, in the same way
		/// as getPost.
		/// </summary>
		public Post[] getRecentPosts(string postid, string username, string password, int numberOfPosts)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					IList<lb_blog> blogs = Blog.Get(provider, numberOfPosts, 1, BlogState.Show);
					IList<Post> posts = new List<Post>();
					foreach (lb_blog blog in blogs)
					{
						Post result = new Post();
						result.categories = new string[] { blog.Category.name };
						result.dateCreated = blog.posttime;
						result.description = ReplacePath(provider, blog.content);
						result.enclosure = new Enclosure();

						result.link = Url.Action("view", "blog", new { id = blog.id.ToString() });
						result.permalink = Url.Action("view", "blog", new { id = blog.id.ToString() });
						result.postid = blog.id.ToString();
						result.title = blog.title;
						result.userid = blog.postuser;
						result.source = new Source();
						posts.Add(result);
					}
					return posts.ToArray();
				}
				return null;
			}
		}

		/// <summary>
		/// Creates a post when the user has the Post right and returns its id as text, or "0" if
		/// the login or right check fails. Intro and content both get the submitted description.
		/// </summary>
		public string newPost(string postid, string username, string password, Post post, bool publish)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					Authority auth = new Authority();
					auth.Fill(user.usertype.competence);

					if (auth.Post)
					{
						int blogId = ConvertBlogID(postid);
						lb_blog blog = new lb_blog();
						// A named category must exist, otherwise an exception is thrown. With no
						// category list, the first category not marked isurl is used, and an
						// exception is thrown if there is none.
						if (post.categories != null)
						{
							lb_category category = Category.Get(provider).FirstOrDefault(c => c.name == post.categories[0]);
							if (category != null) blog.categoryid = category.id;
							else throw new Exception("未找到该分类");
						}
						else
						{
							lb_category category = Category.Get(provider).FirstOrDefault(c=>!c.isurl);
							if (category != null) blog.categoryid = category.id;
							else throw new Exception("请先添加分类.");
						}
						blog.posttime = DateTime.Now;
						blog.intro = RemovePath(provider, post.description);
						blog.content = RemovePath(provider, post.description);
						blog.isshow = publish;
						blog.postuser = user.name;
						blog.title = post.title;
						// Holds the author's user id followed by "|", for example "5|" for user 5.
						blog.mails = user.id + "|";
						blog.come = "本站原创";
						blog.comeurl = Config.Get(provider).url;
						blog.hits = 0;
						Blog.Insert(provider, blog);
						// Evicts every cached object whose key contains "blog", such as the
						// controller's side and index lists, and the calendar for the post's
						// month. The id returned next comes from Blog.GetAbout with int.MaxValue,
						// not from the inserted object.
						ObjectCache.RegexRemove(".*blog.*");
						CalendarCache.Delete(blog.posttime.Year, blog.posttime.Month);
						// 新日志的id最大, 即id上限之前的那一篇 (草稿不在显示的列表里)
						return Blog.GetAbout(provider, int.MaxValue).First.id.ToString();
					}
				}
				return "0";
			}
		}

		/// <summary>
		/// Stores an uploaded file and returns its absolute download URL. If the login or Upload
		/// right fails, it returns the absolute site logo URL instead.
		/// </summary>
		public UrlData newMediaObject(int blogid, string username, string password, FileData file)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					Authority auth = new Authority();
					auth.Fill(user.usertype.competence);
					if (auth.Upload)
					{
						// UploadSize is scaled by 1024 here; for example, 2048 allows up to
						// 2,097,152 bytes, and anything larger throws.
						if (file.bits.Length > auth.UploadSize * 1024) throw new Exception("上传文件大小超过限制.");
						PostFile postfile = new PostFile(file.name, file.type, file.bits);
						FileUpload upload = new FileUpload();
						upload.MaxLength = auth.UploadSize * 1024;
						upload.UploadPath = Config.Get(provider).uploadpath;
						upload.Save(postfile);
						lb_file result = new lb_file
						{
							hits = 0,
							name = upload.SaveName,
							intro = upload.PostName,
							path = upload.SavePath,
							time = DateTime.Now,
							type = upload.Type
						};
						File.Insert(provider, result);

						// The URL's id is taken from the first record of a one-item page from
						// File.Get, not from the inserted object.
						lb_file f = File.Get(provider, 1, 1)[0];
						UrlData path = new UrlData();
						path.url = ReplacePath(provider,Url.Action("file", "blog", new { id = f.id }));
						return path;
					}
				}
				UrlData newpath = new UrlData();
				newpath.url = ReplacePath(provider,Config.Get(provider).logo);
				return newpath;
			}
		}

		/// <summary>
		/// Needs the Delete right. It returns true once Blog.Delete is called, whether or not a
		/// post had that id; an unparsable id becomes 0.
		/// </summary>
		public bool deletePost(string appKey, string postid, string username, string password, bool publish)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					Authority auth = new Authority();
					auth.Fill(user.usertype.competence);
					if (!auth.Delete) return false;

					int blogId = ConvertBlogID(postid);
					Blog.Delete(provider, blogId);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Reports the whole site as one blog, using the id, title and url from the site config, or
		/// null if the login fails.
		/// </summary>
		public BlogInfo[] getUsersBlogs(string appKey, string username, string password)
		{
			using (IDbProvider provider = CreateProvider())
			{
				lb_user user = BlogUser.Get(provider, username);
				if (user != null && user.password == Text.ToMD5(password))
				{
					BlogInfo info = new BlogInfo();
					info.blogid = Config.Get(provider).id.ToString();
					info.blogName = Config.Get(provider).title;
					info.url = Config.Get(provider).url;
					return new BlogInfo[] { info };
				}
				return null;
			}
		}
	}
}
