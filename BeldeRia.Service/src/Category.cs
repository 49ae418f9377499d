/*
 * Keeps a lazily loaded, read-only list of categories shared by the whole process, and sends every
 * category write through the data layer. Get loads the list once under a lock with a second null
 * check, and the lookup by id searches that cached list instead of the database. Insert, both
 * Update overloads and Delete call Remove after a successful write, which sets the cache to null
 * so that the next Get reloads it. Delete runs in a transaction. For a category whose isurl flag
 * is false, it first removes the category's blogs with their comments and tracks, then adjusts the
 * archive, user, tag and State counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Data;
using BeldeRia.Entity;
    
namespace BeldeRia.Service
{
    public static class Category
    {
        /// <summary>
        /// Shared by all callers and threads. Null means the list is not loaded yet. Only Get
        /// assigns it and only Remove resets it.
        /// </summary>
        private static IList<lb_category> categoryList = null;
        /// <summary>
        /// Guards both the load in Get and the reset in Remove.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// 获得只读的分类列表.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static IList<lb_category> Get(IDbProvider provider)
        {
            // The outer check skips the lock once the list is loaded. The inner check stops two
            // threads that both saw null from querying twice.
            if (categoryList == null)
            {
                lock (lockObject)
                {
                    if (categoryList == null)
                    {
                        // The data layer must return a List<lb_category>, because the as-cast
                        // yields null for any other list type and AsReadOnly then throws. The
                        // wrapper stops callers from adding or removing entries, but the entities
                        // inside are the same objects.
                        categoryList = (ProviderManager.Factory.Category.Get(provider) as List<lb_category>).AsReadOnly();
                    }
                }
            }
            return categoryList;
        }

        /// <summary>
        /// 根据ID获得只读的单个分类实体.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static lb_category Get(IDbProvider provider, int id)
        {
            // Linear search of the cached list, which returns null when no category has that id.
            return Get(provider).FirstOrDefault(cate => cate.id == id);
        }

        /// <summary>
        /// 更新分类，清除缓存.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="category"></param>
        public static void Update(IDbProvider provider, lb_category category)
        {
            ProviderManager.Factory.Category.Update(provider, category);
            // Runs only if the data-layer update returns normally. If it throws, the old list
            // stays cached.
            Remove();
        }

        /// <summary>
        /// 批量更新分类，清除缓存.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="categories"></param>
        public static void Update(IDbProvider provider, lb_category[] categories)
        {
            // Each category is written separately with no transaction. A failure partway through
            // leaves the earlier updates stored and skips Remove.
            foreach (var cate in categories)
            {
                ProviderManager.Factory.Category.Update(provider, cate);
            }
            Remove();
        }

        /// <summary>
        /// 删除分类，清除缓存.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        public static void Delete(IDbProvider provider, int id)
        {
            // Every step up to Commit shares this transaction, so a failure anywhere rolls back
            // the blog, comment, track, archive, user, tag and State changes together.
            provider.BeginTransaction();

            try
            {
                var category = ProviderManager.Factory.Category.Get(provider, id);
                // A category flagged isurl skips the whole blog cleanup and only has its own row
                // deleted.
                if (!category.isurl)
                {
                    IList<lb_blog> list = ProviderManager.Factory.Blog.GetFromCategory(provider, id);

                    // Totals are accumulated across all blogs so that State can be reduced in a
                    // single update after the loop.
                    int trackcount = 0, commentcount = 0;                    
                    foreach (var blog in list)
                    {
                        // Counted before the delete calls below remove these rows.
                        trackcount += ProviderManager.Factory.Track.CountFromBlogID(provider, blog.id);
                        commentcount += ProviderManager.Factory.Comment.Count(provider, blog.id, CommentState.None);

                        ProviderManager.Factory.Blog.Delete(provider, blog.id);
                        ProviderManager.Factory.Comment.DeleteFromBlogID(provider, blog.id);
                        ProviderManager.Factory.Track.DeleteFromBlogID(provider, blog.id);

                        // 更新存档.
                        lb_archive ar = Archive.Get(provider).Single(a => a.year == blog.posttime.Year && a.month == blog.posttime.Month);
                        // Single throws when no archive, or more than one, matches the blog's year
                        // and month, and that aborts the whole delete. An archive with num 5
                        // becomes 4 and is updated. One with num 1 drops to 0 and its row is
                        // deleted.
                        if (--ar.num > 0)
                        {
                            ProviderManager.Factory.Archive.Update(provider, ar);
                        }
                        else
                        {
                            ProviderManager.Factory.Archive.Delete(provider, ar.id);
                        }

                        // 更新用户.
                        lb_user user = ProviderManager.Factory.User.Get(provider, blog.postuser);
                        user.postnum -= 1;
                        ProviderManager.Factory.User.Update(provider, user);

                        // 更新标签.
                        string[] tags = blog.tags.Split(',');
                        foreach (var tag in tags)
                        {
                            // Empty pieces, as from an empty tags string or "a,,b", are skipped. A
                            // tag whose num falls to 0 is deleted, and a higher count is saved.
                            if (tag.Length > 0)
                            {
                                lb_tag newTag = ProviderManager.Factory.Tag.Get(provider, tag);
                                newTag.num -= 1;
                                if (newTag.num > 0) ProviderManager.Factory.Tag.Update(provider, newTag);
                                else ProviderManager.Factory.Tag.Delete(provider, newTag.id);
                            }
                        }
                    }

                    // 更新State
                    lb_state state = State.Get(provider);
                    // list.Count is the number of blogs removed. None of the three counters has a
                    // lower bound.
                    state.blognum -= list.Count;
                    state.commentnum -= commentcount;
                    state.tracknum -= trackcount;
                    State.Update(provider, state);
                }
                

                ProviderManager.Factory.Category.Delete(provider, id);

                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();

                // The rollback happens before the rethrow, and the original error becomes the
                // inner exception. Remove below is skipped, so the cache keeps the list as it was
                // before the delete.
                throw new Exception("删除该分类错误.",ex);
            }
            Remove();
        }
        
        /// <summary>
        /// 插入分类，清除缓存.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="category"></param>
        public static void Insert(IDbProvider provider, lb_category category)
        {
            ProviderManager.Factory.Category.Insert(provider, category);
            Remove();
        }
        
        /// <summary>
        /// 清除分类缓存.
        /// </summary>
        public static void Remove()
        {
            // Resetting under the same lock as the load means a concurrent Get either returns the
            // old list or reloads.
            lock (lockObject)
            {
                categoryList = null;
            }
        }
    }
}
