/*
 * Blog service over ProviderManager.Factory.Blog that adds category data, hit counting, cached
 * counts and cross-table upkeep. Single-post lookups add a hit and attach the post's category,
 * while list queries fill categories from the full category list. Counts of shown posts are cached
 * under a key prefix plus 0 for all posts or plus a category id. Insert, Update and Delete each
 * run in one provider transaction that adjusts category, state, user, archive and tag records
 * along with the post. They then clear the count cache, and Delete also clears the category,
 * archive and state caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;
using BeldeRia.Core.Utils;
using BeldeRia.Core.Cache;

namespace BeldeRia.Core.Service {
	/// <summary>
	///  Blog业务类
	/// </summary>
	public static class Blog {
		/// <summary>
		/// Count keys are this prefix plus 0 for the total or plus a category id. Clear() removes
		/// all of them by matching the prefix.
		/// </summary>
		private static readonly string cacheName = "belderia_servicecache_blog_count_";
		#region 获取
		/// <summary>
		/// 通过id获取
		/// </summary>
		/// <remarks>
		/// 读取访问数自动加1
		/// </remarks>
		public static lb_blog Get(IDbProvider provider, int id) {
			var blog = ProviderManager.Factory.Blog.Get(provider, id);
			if (blog == null) {
				return null;
			} else {
				// Every successful lookup adds one hit, so a caller that only needs to test for a
				// post should use Exist.
				ProviderManager.Factory.Blog.AddHits(provider, blog.id, 1);
				blog.Category = Category.Get(provider, blog.categoryid);
				return blog;
			}
		}
		/// <summary>
		/// 通过文章url获取文章
		/// </summary>
		/// <remarks>
		/// 读取访问数自动加1
		/// </remarks>
		public static lb_blog Get(IDbProvider provider, string url) {
			var blog = ProviderManager.Factory.Blog.Get(provider, url);
			if (blog == null) {
				return null;
			} else {
				ProviderManager.Factory.Blog.AddHits(provider, blog.id, 1);
				blog.Category = Category.Get(provider, blog.categoryid);
				return blog;
			}
		}
		/// <summary>
		/// 通过文章url判断是否存在，不会给访问数+1
		/// </summary>
		public static bool Exist(IDbProvider provider, string url) {
			// Same lookup as Get(provider, url) but without the hit or category load.
			var blog = ProviderManager.Factory.Blog.Get(provider, url);
			if (blog == null) {
				return false;
			} else {
				return true;
			}
		}
		/// <summary>
		/// 通过文章id获取上一篇和下一篇文章
		/// </summary>
		public static Pair<lb_blog, lb_blog> GetAbout(IDbProvider provider, int id) {
			return ProviderManager.Factory.Blog.GetAbout(provider, id);
		}
		/// <summary>
		/// 输出分页的文章列表，按照发布时间降序排序
		/// </summary>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页码</param>
		/// <param name="selectState">选择的文章状态</param>
		public static IList<lb_blog> Get(IDbProvider provider, int pageSize, int currentPage, BlogState selectState) {
			var blogs = ProviderManager.Factory.Blog.Get(provider, pageSize, currentPage, selectState);
			FillCategory(provider, blogs);
			return blogs;
		}
		/// <summary>
		/// 输出分页的文章列表，按照发布时间降序排序
		/// </summary>
		/// <param name="categoryid">分类id</param>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页码</param>
		/// <param name="selectState">选择的文章状态</param>
		public static IList<lb_blog> Get(IDbProvider provider, int categoryid, int pageSize, int currentPage, BlogState selectState) {
			var blogs = ProviderManager.Factory.Blog.Get(provider, categoryid, pageSize, currentPage, selectState);
			FillCategory(provider, blogs);
			return blogs;
		}
		/// <summary>
		/// 按照指定时间的文章，输出分页的文章列表，按照发布时间降序排序
		/// </summary>
		/// <param name="startTime">起始时间</param>
		/// <param name="endTime">结束时间</param>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页码</param>
		/// <param name="selectState">选择的文章状态</param>
		public static IList<lb_blog> Get(IDbProvider provider, DateTime startTime, DateTime endTime, int pageSize, int currentPage, BlogState selectState) {
			var blogs = ProviderManager.Factory.Blog.Get(provider, startTime, endTime, pageSize, currentPage, selectState);
			FillCategory(provider, blogs);
			return blogs;
		}
		/// <summary>
		/// 获取指定用户发表的文章列表，按照发布时间降序排序
		/// </summary>
		public static IList<lb_blog> GetFromUser(IDbProvider provider, string postuser, int pageSize, int currentPage, BlogState selectState) {
			var blogs = ProviderManager.Factory.Blog.GetFromUser(provider, postuser, pageSize, currentPage, selectState);
			FillCategory(provider, blogs);
			return blogs;
		}
		/// <summary>
		/// 输出包含搜索词在标题的文章列表
		/// </summary>
		public static IList<lb_blog> SearchTitle(IDbProvider provider, string searchString, int pageSize, int currentPage, BlogState selectState) {
			var blogs = ProviderManager.Factory.Blog.SearchFromTitle(provider, searchString, pageSize, currentPage, selectState);
			FillCategory(provider, blogs);
			return blogs;
		}
		/// <summary>
		/// 输出包含指定标签的文章列表
		/// </summary>
		public static IList<lb_blog> SearchTags(IDbProvider provider, string searchTags, int pageSize, int currentPage, BlogState selectState) {
			var blogs = ProviderManager.Factory.Blog.SearchFromTags(provider, searchTags, pageSize, currentPage, selectState);
			FillCategory(provider, blogs);
			return blogs;
		}

		#endregion

		#region 查询
		/// <summary>
		/// (缓存的有效数据，当发表，修改，删除之类的操作的时候自动更新)
		/// 查询全部文章数量
		/// </summary>
		public static int Count(IDbProvider provider) {
			// A nullable int lets a missing cache entry be told apart from a cached count of zero.
			var count = ObjectCache.Get<int?>(cacheName + "0");
			if (count == null) {
				count = ProviderManager.Factory.Blog.Count(provider, BlogState.Show);
				ObjectCache.Insert(cacheName + "0", count);
			}
			return count.Value;
		}
		/// <summary>
		/// (缓存的有效数据，当发表，修改，删除之类的操作的时候自动更新)
		/// 查询指定分类数量
		/// </summary>
		public static int Count(IDbProvider provider, int categoryid) {
			var count = ObjectCache.Get<int?>(cacheName + categoryid);
			if (count == null) {
				count = ProviderManager.Factory.Blog.CountFromCategoryID(provider, categoryid, BlogState.Show);
				ObjectCache.Insert(cacheName + categoryid, count);
			}
			return count.Value;
		}
		/// <summary>
		/// 查询blog数量
		/// </summary>
		public static int Count(IDbProvider provider, BlogState selectState) {
			// These counts take any state and are not cached.
			return ProviderManager.Factory.Blog.Count(provider, selectState);
		}
		/// <summary>
		/// 查询指定分类blog数量
		/// </summary>
		public static int Count(IDbProvider provider, int categoryid, BlogState selectState) {
			return ProviderManager.Factory.Blog.CountFromCategoryID(provider, categoryid, selectState);
		}
		/// <summary>
		/// 查询指定时间段blog数量
		/// </summary>
		public static int CountFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime, BlogState selectState) {
			return ProviderManager.Factory.Blog.CountFromDateTime(provider, startTime, endTime, selectState);
		}
		/// <summary>
		/// 查询指定用户的blog数量
		/// </summary>
		public static int CountFromUser(IDbProvider provider, string postuser, BlogState selectState) {
			return ProviderManager.Factory.Blog.CountFromUser(provider, postuser, selectState);
		}
		/// <summary>
		/// 查询包含指定搜索词的blog数量
		/// </summary>
		public static int CountFromSearchTitle(IDbProvider provider, string searchString, BlogState selectState) {
			return ProviderManager.Factory.Blog.CountFromSearchTitle(provider, searchString, selectState);
		}
		/// <summary>
		/// 查询包含指定搜索标签的blog数量
		/// </summary>
		public static int CountFromSearchTags(IDbProvider provider, string searchTags, BlogState selectState) {
			return ProviderManager.Factory.Blog.CountFromSearchTags(provider, searchTags, selectState);
		}
		#endregion

		#region 增改删
		/// <summary>
		/// 添加新的文章
		/// </summary>
		public static void Insert(IDbProvider provider, lb_blog blog) {
			// 确保数据正确性
			CheckBlog(blog);

			// Every counter change below commits or rolls back together with the new post row.
			provider.BeginTransaction();
			try {
				// 更新category的num
				var category = Category.Get(provider, blog.categoryid);
				// A category id with no category leaves null here, and the resulting exception
				// triggers the rollback below.
				category.num++;
				Category.Update(provider, category);
				//State表的blognum自加1
				var state = State.Get(provider);
				state.blognum++;
				State.Update(provider, state);
				//user中的postnum 自加1
				var user = ProviderManager.Factory.User.Get(provider, blog.postuser);
				user.postnum++;
				ProviderManager.Factory.User.Update(provider, user);
				// 更新archive的全部列表和指定年月数量
				Archive.InserOneBlog(provider, blog.posttime.Year, blog.posttime.Month);

				// 更新tag
				string[] tags = blog.tags.Split(',');
				// Tags are comma-separated and empty pieces are skipped. For example, "a,,b" adds
				// a and b.
				foreach (var tag in tags) {
					if (tag.Length > 0) Tag.Add(provider, tag, tag);
				}

				// 添加blog
				ProviderManager.Factory.Blog.Insert(provider, blog);

				// Both the post's category count and the total count (key 0) are dropped so the
				// next Count reads the database.
				Clear(blog.categoryid);
				Clear(0);

				provider.Commit();
			} catch (Exception ex) {
				provider.Rollback();
				// The original failure is kept as the inner exception.
				throw new Exception("添加新blog失败.", ex);
			}
		}
		/// <summary>
		/// 更新文章
		/// </summary>
		public static void Update(IDbProvider provider, lb_blog blog) {
			// 确保数据正确性
			CheckBlog(blog);

			provider.BeginTransaction();
			try {
				// The stored version supplies the old category and tags to compare against the
				// incoming post.
				var nowBlog = ProviderManager.Factory.Blog.Get(provider, blog.id);
				//检查category变化
				if (blog.categoryid != nowBlog.categoryid) {
					var oldCategory = ProviderManager.Factory.Category.Get(provider, nowBlog.categoryid);
					var newCategory = ProviderManager.Factory.Category.Get(provider, blog.categoryid);
					// Moving a post shifts one from the old category's count to the new one.
					oldCategory.num--;
					newCategory.num++;
					ProviderManager.Factory.Category.Update(provider, oldCategory);
					ProviderManager.Factory.Category.Update(provider, newCategory);
				}

				// 更新tag
				Tag.Edit(provider, nowBlog.tags.Split(','), blog.tags.Split(','));

				// 最后更新blog
				ProviderManager.Factory.Blog.Update(provider, blog);

				provider.Commit();
			} catch {
				provider.Rollback();
				throw;
			}
			// Runs only after a successful commit, because a failure rethrows first.
			Clear();
		}
		/// <summary>
		/// 删除指定id文章
		/// </summary>
		public static void Delete(IDbProvider provider, int id) {
			provider.BeginTransaction();
			try {
				// 更新category的num
				var blog = ProviderManager.Factory.Blog.Get(provider, id);
				var category = ProviderManager.Factory.Category.Get(provider, blog.categoryid);
				category.num--;
				ProviderManager.Factory.Category.Update(provider, category);
				//user中的postnum 减一
				var user = ProviderManager.Factory.User.Get(provider, Text.SqlEncode(blog.postuser));
				user.postnum--;
				ProviderManager.Factory.User.Update(provider, user);
				// 更新archive的全部列表和指定年月数量
				Archive.DeleteOneBlog(provider, blog.posttime.Year, blog.posttime.Month);
				// 更新State
				int commentNum= ProviderManager.Factory.Comment.Count(provider, id, CommentState.None);
				int trackNum=ProviderManager.Factory.Track.CountFromBlogID(provider, id);
				var state = ProviderManager.Factory.State.Get(provider);
				state.blognum--;
				state.commentnum-= commentNum;//增加的commentnum减掉
				state.tracknum-=trackNum;//增加的tracknum减掉
				ProviderManager.Factory.State.Update(provider, state);
				// 删除blog
				ProviderManager.Factory.Blog.Delete(provider, id);
				// 删除与blog相关的comment和track
				ProviderManager.Factory.Comment.DeleteFromBlogID(provider, id);
				ProviderManager.Factory.Track.DeleteFromBlogID(provider, id);
                // 更新tag
                string[] tags = blog.tags.Split(',');
                foreach (var tag in tags) {
                    // One tag delete is issued for each non-empty tag the post had.
                    if (tag.Length > 0) ProviderManager.Factory.Tag.Delete(provider, tag);
                }

				provider.Commit();
			} catch {
				provider.Rollback();
				throw;
			}
			// The cached category, archive and state data are refreshed only after the commit
			// succeeds.
			Category.Remove();
			Archive.Remove();
			State.Remove();
			Clear();
		}

		#endregion

		#region 其他
		/// <summary>
		/// 获取指定月份所有发表一篇及以上的文章的日期集合
		/// </summary>
		public static IList<int> GetWriteDays(IDbProvider provider, int year, int month) {
			return ProviderManager.Factory.Blog.GetWriteDays(provider, year, month);
		}

		/// <summary>
		/// 移除数量缓存
		/// </summary>
		public static void Clear() {
			// The lazy wildcard after the prefix matches every count key, both the total and each
			// category.
			ObjectCache.RegexRemove(cacheName + ".*?");
		}
		/// <summary>
		/// 移除数量缓存
		/// </summary>
		public static void Clear(int id) {
			ObjectCache.Remove(cacheName + id);
		}
		#endregion

		#region 私有函数
		/// <summary>
		/// 填充blogList的Category
		/// </summary>
		private static void FillCategory(IDbProvider provider, IList<lb_blog> blogList) {
			var categoryList = Category.Get(provider);
			foreach (var blog in blogList) {
				// Single throws if a post's category id is missing from the category list or
				// appears in it more than once.
				blog.Category = categoryList.Single(cate => cate.id == blog.categoryid);
			}
		}
		/// <summary>
		/// 确保数据正确性
		/// </summary>
		private static void CheckBlog(lb_blog blog) {
			if (string.IsNullOrEmpty(blog.title)) throw new ArgumentNullException("title");
			if (string.IsNullOrEmpty(blog.intro)) throw new ArgumentNullException("intro");
			if (string.IsNullOrEmpty(blog.content)) throw new ArgumentNullException("content");
			// Category id 0 passes and only negative ids are rejected.
			if (blog.categoryid < 0) throw new ArgumentOutOfRangeException("categoryid");
		}
		#endregion
	}
}
