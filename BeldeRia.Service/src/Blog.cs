/*
 * Serves blog posts by wrapping the data layer reached through ProviderManager.Factory.Blog. Reads
 * attach each post's category, and the single-post read also raises the hit count. Writes keep the
 * category, global state, user, archive and tag counters in step with the post inside one provider
 * transaction. Counts of displayed posts, overall and per category, are memoised in a static
 * dictionary under a lock; Insert drops the affected entries, while Update, Delete and Clear empty
 * it.
 */
namespace BeldeRia.Service {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BeldeRia.Service;
    using BeldeRia.Data;
    using BeldeRia.Entity;
    using BeldeRia.Utility;

    /// <summary>
    /// 博客操作类
    /// </summary>
    public static class Blog {
        /// <summary>
        /// Memoised displayed-post counts keyed by category ID from Count(provider, categoryid),
        /// with key 0 also used by Count(provider) for the total; entries stay until Insert removes
        /// them or Clear empties the map.
        /// </summary>
        private static Dictionary<int, int> countCache = new Dictionary<int, int>();
        /// <summary>
        /// Guards every read and write of countCache, since Dictionary&lt;TKey,TValue&gt; does not
        /// support concurrent writers.
        /// </summary>
        private static object lockObject = new object();

        #region 获得博客信息

        /// <summary>
        /// 获得给定ID的博客.同时获得此博客对应的分类信息.
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="id">文章ID</param>
        public static lb_blog Get(IDbProvider provider, int id) {
            // Null means no post has this ID; the provider is still committed before returning, so
            // both paths end the same way.
            var blog = ProviderManager.Factory.Blog.Get(provider, id);
            if (blog == null) {
                provider.Commit();
                return null;
            }

            // 增加点击率
            blog.hits++;
            // Writing the incremented hits back means each call to this overload counts as one
            // view, and the returned object already carries the new value.
            ProviderManager.Factory.Blog.Update(provider, blog);
            // Category.Get(provider, id) searches the cached category list with FirstOrDefault, so
            // Category is null when no category matches.
            blog.Category = Service.Category.Get(provider, blog.categoryid);

            provider.Commit();

            return blog;
        }

        /// <summary>
        /// 获得id指定blog的前后blog信息
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="id">blogid</param>
        public static Pair<lb_blog, lb_blog> GetAbout(IDbProvider provider, int id) {
            // Delegates directly: no category is attached to either post in the pair and nothing
            // is committed.
            return ProviderManager.Factory.Blog.GetAbout(provider, id);
        }

        /// <summary>
        /// 获取指定状态得文章
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        public static IList<lb_blog> Get(IDbProvider provider, int pageSize, int currentPage, BlogState selectState) {
            IList<lb_blog> blogList = ProviderManager.Factory.Blog.Get(provider, pageSize, currentPage, selectState);
            // The paged Get, GetFromUser and Search methods all follow this shape: fetch one page
            // from the data layer, then attach categories with FillCategory, which throws if a
            // post's categoryid matches no category.
            FillCategory(provider, blogList);

            return blogList;
        }

        /// <summary>
        /// 获得给定分类ID的博客.同时获得此博客对应的分类信息.
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="categoryid">分类ID</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        public static IList<lb_blog> Get(IDbProvider provider, int categoryid, int pageSize, int currentPage, BlogState selectState) {
            IList<lb_blog> blogList = ProviderManager.Factory.Blog.Get(provider, categoryid, pageSize, currentPage, selectState);
            FillCategory(provider, blogList);

            return blogList;
        }

        /// <summary>
        /// 获得指定日期博客
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        public static IList<lb_blog> Get(IDbProvider provider, DateTime startTime, DateTime endTime, int pageSize, int currentPage, BlogState selectState) {
            IList<lb_blog> blogList = ProviderManager.Factory.Blog.Get(provider, startTime, endTime, pageSize, currentPage, selectState);
            FillCategory(provider, blogList);

            return blogList;
        }

        /// <summary>
        /// 根据指定用户得blog
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="postuser">发布用户</param>
        public static IList<lb_blog> GetFromUser(IDbProvider provider, string postuser, int pageSize, int currentPage, BlogState selectState) {
            IList<lb_blog> blogList = ProviderManager.Factory.Blog.GetFromUser(provider, postuser, pageSize, currentPage, selectState);
            FillCategory(provider, blogList);

            return blogList;
        }

        public static IList<lb_blog> SearchTitle(IDbProvider provider, string searchString, int pageSize, int currentPage, BlogState selectState) {
            IList<lb_blog> blogList = ProviderManager.Factory.Blog.SearchFromTitle(provider, searchString, pageSize, currentPage, selectState);
            FillCategory(provider, blogList);

            return blogList;
        }

        public static IList<lb_blog> SearchTags(IDbProvider provider, string searchTags, int pageSize, int currentPage, BlogState selectState) {
            // searchTags passes through unchanged, so how tag text is matched is decided in the
            // data layer.
            IList<lb_blog> blogList = ProviderManager.Factory.Blog.SearchFromTags(provider, searchTags, pageSize, currentPage, selectState);
            FillCategory(provider, blogList);

            return blogList;
        }

        /// <summary>
        /// 统计全部blog数目
        /// </summary>
        /// <param name="provider">数据提供者</param>
        public static int Count(IDbProvider provider) {
            int count;
            // The first call queries the displayed-post total and stores it at key 0; later calls
            // return the stored value without touching provider until Insert, Update, Delete or
            // Clear removes it. The query runs inside the lock, so concurrent first callers wait
            // instead of querying twice.
            lock (lockObject) {
                if (countCache.ContainsKey(0)) {
                    count = countCache[0];
                }
                else {
                    count = ProviderManager.Factory.Blog.Count(provider, BlogState.Displaied);
                    countCache[0] = count;
                }
            }

            return count;
        }

        /// <summary>
        /// 统计指定分类ID的文章数目
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="categoryid">分类ID</param>
        public static int Count(IDbProvider provider, int categoryid) {
            int count;
            lock (lockObject) {
                // Same memoising as Count(provider) but keyed by categoryid; e.g. Count(p, 5)
                // queries once, stores countCache[5] and returns that value on later calls.
                if (countCache.ContainsKey(categoryid)) {
                    count = countCache[categoryid];
                }
                else {
                    count = ProviderManager.Factory.Blog.CountFromCategoryID(provider, categoryid, BlogState.Displaied);
                    countCache[categoryid] = count;
                }
            }

            return count;
        }

        /// <summary>
        /// 统计指定状态的文章数目
        /// </summary>
        public static int Count(IDbProvider provider, BlogState selectState) {
            // Counts for an explicit state are never cached and always reach the data layer.
            return ProviderManager.Factory.Blog.Count(provider, selectState);
        }

        /// <summary>
        /// 统计指定分类其他指定状态的文章数目
        /// </summary>
        public static int Count(IDbProvider provider, int categoryid, BlogState selectState) {
            return ProviderManager.Factory.Blog.CountFromCategoryID(provider, categoryid, selectState);
        }

        /// <summary>
        /// 统计指定日期的文章数目
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        public static int CountFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime, BlogState selectState) {
            // Uncached like the other state-taking counts; startTime and endTime pass through as
            // given.
            return ProviderManager.Factory.Blog.CountFromDateTime(provider, startTime, endTime, selectState);
        }

        /// <summary>
        /// 统计指定发布用户的文章数目
        /// </summary>
        public static int CountFromUser(IDbProvider provider, string postuser, BlogState selectState) {
            return ProviderManager.Factory.Blog.CountFromUser(provider, postuser, selectState);
        }

        public static int CountFromSearchTitle(IDbProvider provider, string searchString, BlogState selectState) {
            return ProviderManager.Factory.Blog.CountFromSearchTitle(provider, searchString, selectState);
        }

        public static int CountFromSearchTags(IDbProvider provider, string searchTags, BlogState selectState) {
            return ProviderManager.Factory.Blog.CountFromSearchTags(provider, searchTags, selectState);
        }

        #endregion

        #region 操作

        /// <summary>
        /// 新增博客
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="blog">博客实体</param>
        public static void Insert(IDbProvider provider, lb_blog blog) {
            // Validation runs before BeginTransaction, so an invalid post throws
            // ArgumentNullException or ArgumentOutOfRangeException directly, without the wrapper
            // below and with no transaction opened.
            CheckBlog(blog);

            provider.BeginTransaction();
            try {
                // 更新类别
                lb_category category = Service.Category.Get(provider, blog.categoryid);
                category.num++;
                // Category.Update also resets the Category service's cached list, so later
                // category reads see the raised num.
                Service.Category.Update(provider, category);

                // 更新全局信息
                lb_state state = Service.State.Get(provider);
                // blognum rises for every inserted post whatever its state, while the memoised
                // counts query only displayed posts.
                state.blognum++;
                Service.State.Update(provider, state);

                // 更新发布用户信息
                lb_user user = ProviderManager.Factory.User.Get(provider, blog.postuser);
                // The user is looked up by the raw postuser; if no user is found, the increment
                // throws and everything above is rolled back.
                user.postnum++;
                ProviderManager.Factory.User.Update(provider, user);

                // 更新归档信息
                Archive.InserOneBlog(provider, blog.posttime.Year, blog.posttime.Month);

                // 添加TAG
                string[] tags = blog.tags.Split(',');
                // Split keeps empty pieces, e.g. "a,,b," yields "a", "", "b", "", and the Length
                // check skips the empty ones; a null tags string throws and is rolled back like
                // any other failure.
                foreach (string tag in tags) {
                    if (tag.Length > 0) {
                        Service.Tag.Add(provider, tag, tag);
                    }
                }

                // The post itself is inserted only after every counter update above has succeeded
                // in this transaction.
                ProviderManager.Factory.Blog.Insert(provider, blog);

                // 清空缓存
                lock (lockObject) {
                    // One insert changes only the total at key 0 and the post's own category
                    // entry, so the other categories keep their cached counts.
                    countCache.Remove(blog.categoryid);
                    countCache.Remove(0);
                }

                provider.Commit();
            }
            catch (Exception e) {
                // The original exception is kept as InnerException of the wrapper.
                provider.Rollback();
                throw new Exception("添加新blog失败.", e);
            }
        }

        /// <summary>
        /// 修改文章
        /// </summary>
        public static void Update(IDbProvider provider, lb_blog blog) {
            // Same pre-transaction validation as Insert.
            CheckBlog(blog);

            provider.BeginTransaction();
            try {
                // Loaded inside the transaction to compare the stored category and tags with the
                // incoming ones; blog.id must name an existing post.
                lb_blog oldBlog = ProviderManager.Factory.Blog.Get(provider, blog.id);

                // Counts move only when the category changes, e.g. moving from category 2 to 3
                // lowers 2's num by one and raises 3's by one. These writes go straight to the
                // data layer and do not reset the Category service's list.
                if (blog.categoryid != oldBlog.categoryid) {
                    // 更新类别
                    lb_category oldCategory = ProviderManager.Factory.Category.Get(provider, oldBlog.categoryid);
                    lb_category newCategory = ProviderManager.Factory.Category.Get(provider, blog.categoryid);

                    oldCategory.num--;
                    newCategory.num++;

                    ProviderManager.Factory.Category.Update(provider, oldCategory);
                    ProviderManager.Factory.Category.Update(provider, newCategory);
                }

                // Tag.Edit receives the old and the new tags, both split on commas with empty
                // pieces included.
                Service.Tag.Edit(provider, oldBlog.tags.Split(','), blog.tags.Split(','));
                ProviderManager.Factory.Blog.Update(provider, blog);

                provider.Commit();
            }
            catch {
                provider.Rollback();
                // A bare throw rethrows without wrapping, so unlike Insert callers see the
                // original exception type.
                throw;
            }

            // Reached only after a successful commit; the whole map is emptied because a category
            // move changes two category entries.
            Clear();
        }

        /// <summary>
        /// 删除文章
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="id">文章ID</param>
        public static void Delete(IDbProvider provider, int id) {
            provider.BeginTransaction();
            try {
                // The post must exist: a null result throws at blog.categoryid and the transaction
                // is rolled back.
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, id);
                lb_category category = ProviderManager.Factory.Category.Get(provider, blog.categoryid);
                category.num--;
                ProviderManager.Factory.Category.Update(provider, category);

                // 减少发布用户博客数量
                lb_user user = ProviderManager.Factory.User.Get(provider, Text.SqlEncode(blog.postuser));
                user.postnum--;
                ProviderManager.Factory.User.Update(provider, user);

                // 减少对应的归档信息
                Archive.DeleteOneBlog(provider, blog.posttime.Year, blog.posttime.Month);

                // 统计被删除的评论、引用通告条数
                int commentNum = ProviderManager.Factory.Comment.Count(provider, id, CommentState.Displaied);
                int trackNum = ProviderManager.Factory.Track.CountFromBlogID(provider, id);

                // 减少全局计数信息(得到先获取对应的条数信息)
                lb_state state = ProviderManager.Factory.State.Get(provider);
                state.blognum--;
                state.commentnum -= commentNum;
                state.tracknum -= trackNum;
                ProviderManager.Factory.State.Update(provider, state);

                ProviderManager.Factory.Blog.Delete(provider, id);

                // 删除文章关联文章的评论和引用通告
                ProviderManager.Factory.Comment.DeleteFromBlogID(provider, id);
                ProviderManager.Factory.Track.DeleteFromBlogID(provider, id);

                // 删除TAG
                string[] tags = blog.tags.Split(',');
                foreach (string tag in tags) {
                    if (tag.Length > 0) {
                        // Each non-empty tag is deleted by its encoded name.
                        ProviderManager.Factory.Tag.Delete(provider, Text.SqlEncode(tag));
                    }
                }

                provider.Commit();
            }
            catch {
                provider.Rollback();
                throw;
            }

            // 清除所有的缓存
            Category.Remove();
            Archive.Remove();
            State.Remove();

            Clear();
        }

        #endregion

        #region 其他

        public static IList<Int32> GetWriteDays(IDbProvider provider, Int32 year, Int32 month) {
            // year and month pass through; the returned integers come straight from the data
            // layer.
            return ProviderManager.Factory.Blog.GetWriteDays(provider, year, month);
        }

        /// <summary>
        /// 清除缓存的信息
        /// </summary>
        public static void Clear() {
            // After this, the next Count call for each key queries again.
            lock (lockObject) {
                countCache.Clear();
            }
        }

        /// <summary>
        /// 填充文章的分类信息
        /// </summary>
        private static void FillCategory(IDbProvider provider, IList<lb_blog> blogList) {
            // One cached category list serves the whole page, so categories are not looked up once
            // per post.
            IList<lb_category> categoryList = Service.Category.Get(provider);

            foreach (var blog in blogList) {
                // Single throws InvalidOperationException when no category, or more than one, has
                // the post's categoryid; an empty blogList leaves nothing to do.
                blog.Category = categoryList.Single(cate => cate.id == blog.categoryid);
            }
        }

        /// <summary>
        /// Rejects a post with a null or empty title, intro or content, or a negative categoryid;
        /// categoryid 0 passes.
        /// </summary>
        private static void CheckBlog(lb_blog blog) {
            if (string.IsNullOrEmpty(blog.title)) {
                throw new ArgumentNullException("title");
            }
            if (string.IsNullOrEmpty(blog.intro)) {
                throw new ArgumentNullException("intro");
            }
            if (string.IsNullOrEmpty(blog.content)) {
                throw new ArgumentNullException("content");
            }
            if (blog.categoryid < 0) {
                throw new ArgumentOutOfRangeException("categoryid");
            }
        }

        #endregion 其他
    }
}
