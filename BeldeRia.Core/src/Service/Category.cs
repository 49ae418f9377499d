/*
 * Manages blog categories and keeps the full category list in ObjectCache under one fixed key.
 * Single categories are found by searching that cached list. Every write goes to the provider and
 * then calls Remove, so the next Get reloads the list from the database. Deleting a category that
 * is not a link also deletes its blogs along with their comments and trackbacks. It also lowers
 * the archive, author post and tag counts and the site totals, all in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Core.Cache;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Service
{
    /// <summary>
    /// 分类服务类
    /// </summary>
    public static class Category
    {
        /// <summary>
        /// Cache key shared by Get and Remove.
        /// </summary>
        private static readonly string cacheName="belderia_servicecache_category";

        /// <summary>
        /// 获取所有的分类
        /// </summary>
        /// <returns>所有的分类</returns>
        public static IList<lb_category> Get(IDbProvider provider)
        {
            // On a cache miss the list is loaded from the provider and stored. Later calls get the
            // same list object until Remove clears the key.
            var categories = ObjectCache.Get<IList<lb_category>>(cacheName);
            if (categories == null)
            {
                categories = ProviderManager.Factory.Category.Get(provider);
                ObjectCache.Insert(cacheName, categories);
            }
            return categories;
        }

        public static lb_category Get(IDbProvider provider, int id)
        {
            // Searches the cached list rather than querying. Returns null when no category has
            // that id.
            return Category.Get(provider).FirstOrDefault(cate => cate.id == id);
        }

        public static void Update(IDbProvider provider, lb_category category)
        {
            ProviderManager.Factory.Category.Update(provider, category);
            // Writes first, then drops the cache, so the next Get sees the change.
            Remove();
        }

        public static void Update(IDbProvider provider, lb_category[] categories)
        {
            // Each category is written separately, and the cache is cleared once after the loop.
            foreach (var category in categories)
            {
                ProviderManager.Factory.Category.Update(provider, category);
            }
            Remove();
        }

        public static void Delete(IDbProvider provider, int id)
        {
            provider.BeginTransaction();
            try
            {
                //获得该分类的详细信息
                var category = ProviderManager.Factory.Category.Get(provider, id);

                //若分类不是url连接的话,把该文章下的所有blog全部删除
                if (!category.isurl)
                {
                    // Only categories that are not URL links own blogs to be deleted.
                    var blogs = ProviderManager.Factory.Blog.GetFromCategory(provider, id);
                    // The trackback and comment totals are gathered per blog before its rows are
                    // deleted. They are subtracted from the state record once, after the loop.
                    var tracknum = 0;
                    var commentnum = 0;
                    foreach (var blog in blogs)
                    {
                        //把状态表相应部分删除
                        tracknum += ProviderManager.Factory.Track.CountFromBlogID(provider, blog.id);
                        commentnum += ProviderManager.Factory.Comment.Count(provider, blog.id, CommentState.None);

                        ProviderManager.Factory.Blog.Delete(provider,blog.id);
                        ProviderManager.Factory.Comment.DeleteFromBlogID(provider, blog.id);

                        ProviderManager.Factory.Track.DeleteFromBlogID(provider, blog.id);

                        // Archives are re-read for every blog. Single throws if there is not
                        // exactly one archive for the blog's year and month, and that rolls back
                        // the whole delete.
                        var archives = Archive.Get(provider);
                        var archive = archives.Single(ar => ar.year == blog.posttime.Year && ar.month == blog.posttime.Month);
                        // For example, an archive with num 1 drops to 0 and is deleted; one with
                        // num 5 becomes 4 and is updated.
                        archive.num -= 1;
                        if (archive.num > 0)
                        { ProviderManager.Factory.Archive.Update(provider, archive); }
                        else 
                        { ProviderManager.Factory.Archive.Delete(provider, archive.id); }

                        //更新用户表中的postnum
                        lb_user user = ProviderManager.Factory.User.Get(provider, blog.postuser);
                        // Lowers the author's post count by one for each deleted blog.
                        user.postnum -= 1;
                        ProviderManager.Factory.User.Update(provider, user);

                        // Tags are stored comma-separated. Empty pieces, such as the middle one in
                        // "a,,b", are skipped.
                        var tags = blog.tags.Split(',');
                        foreach (var tagname in tags)
                        {
                            if (tagname.Length > 0)
                            {
                                var tag = ProviderManager.Factory.Tag.Get(provider, tagname);
                                tag.num -= 1;
                                // As with archives, a tag whose count reaches zero is removed
                                // rather than kept at zero.
                                if (tag.num > 0) { ProviderManager.Factory.Tag.Update(provider, tag); }
                                else { ProviderManager.Factory.Tag.Delete(provider, tag.id); }
                            }
                        }
                    }
                    var state = State.Get(provider);
                    // For example, a category with 3 blogs lowers blognum by 3 in a single state
                    // update.
                    state.blognum -= blogs.Count;
                    state.commentnum -= commentnum;
                    state.tracknum -= tracknum;
                    State.Update(provider, state);
                }

                //把分类表的相应行删除
                ProviderManager.Factory.Category.Delete(provider, id);

                // Commit comes last, after the category row itself is deleted. Every cascaded
                // change persists only together with that row.
                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                throw new System.Exception("删除该分类错误.", ex);
            }

            // Reached only when the commit succeeds, because the catch block rethrows. A failed
            // delete leaves the cache untouched.
            Remove();
        }

        public static void Insert(IDbProvider provider, lb_category category)
        {
            ProviderManager.Factory.Category.Insert(provider, category);
            // Inserts the category, then drops the cached list.
            Remove();
        }

        public static void Remove()
        {
            // Clears the cached category list. The next Get reloads it.
            ObjectCache.Remove(cacheName);
        }
    }
}
