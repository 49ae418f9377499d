/*
 * Keeps the category list in a static read-only cache that Get loads on first use under a lock and
 * that Remove resets to null. Update and Insert write through the data layer and then call Remove,
 * so the next Get reloads. Delete runs in one transaction: when isurl is false it removes each
 * post in the category with its comments and trackbacks. It also lowers the archive, user and tag
 * counters for those posts and subtracts the totals from State before deleting the category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using BeldeRia.Data;
using BeldeRia.Utility;

namespace BeldeRia.Service
{
    /// <summary>
    /// 分类操作类
    /// </summary>
    public static class Category
    {
        /// <summary>
        /// Null means the list has not been loaded yet or was reset by Remove.
        /// </summary>
        static IList<lb_category> categoryList = null;

        static object lockObject = new object();

        /// <summary>
        /// 获取分类
        /// </summary>
        /// <param name="provider">数据库连接</param>
        /// <returns></returns>
        public static IList<lb_category> Get(Data.IDbProvider provider)
        {
            // The field is read into a local once, so a concurrent Remove cannot make this call
            // return null; the second null check inside the lock stops two threads from both
            // loading.
            var list = categoryList;
            if (list == null)
            {
                lock (lockObject)
                {
                    if (categoryList == null)
                    {
                        // The data layer must return a List<lb_category>, since any other IList
                        // makes the as cast yield null and AsReadOnly throw; the read-only wrapper
                        // stops callers adding or removing entries in the shared list.
                        categoryList = (ProviderManager.Factory.Category.Get(provider) as List<lb_category>).AsReadOnly();
                    }
                    list = categoryList;
                }
            }
            return list;
        }

        public static lb_category Get(IDbProvider provider, int id)
        {
            // Returns null when no category has this id; the list is loaded first if needed.
            return Category.Get(provider).FirstOrDefault(cate => cate.id == id);
        }

        /// <summary>
        /// 更新分类
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="category"></param>
        public static void Update(Data.IDbProvider provider, lb_category category)
        {
            ProviderManager.Factory.Category.Update(provider, category);
            Category.Remove();
        }

        /// <summary>
        /// 更新分类
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="categories"></param>
        public static void Update(Data.IDbProvider provider, lb_category[] categories)
        {
            // Each category is written separately with no transaction here, and the cache is reset
            // once after all writes.
            foreach (var cate in categories)
            {
                ProviderManager.Factory.Category.Update(provider, cate);
            }
            Category.Remove();
        }

        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        public static void Delete(Data.IDbProvider provider, int id)
        {
            provider.BeginTransaction();
            try
            {
                var cate = ProviderManager.Factory.Category.Get(provider, id);
                // When isurl is true, only the category row is deleted below; posts and counters
                // are left as they are.
                if (!cate.isurl)
                {
                    var blogs = ProviderManager.Factory.Blog.GetFromCategory(provider, id);
                    int tracknum = 0;
                    int commentnum = 0;
                    foreach (var blog in blogs)
                    {
                        tracknum += ProviderManager.Factory.Track.CountFromBlogID(provider, blog.id);
                        // Comments are counted with CommentState.None before DeleteFromBlogID
                        // removes them.
                        commentnum += ProviderManager.Factory.Comment.Count(provider, blog.id, CommentState.None);
                        ProviderManager.Factory.Blog.Delete(provider, blog.id);
                        ProviderManager.Factory.Comment.DeleteFromBlogID(provider, blog.id);
                        ProviderManager.Factory.Track.DeleteFromBlogID(provider, blog.id);
                        var archives = Archive.Get(provider);
                        // Single throws unless exactly one archive matches the post's year and
                        // month, which rolls back the whole delete. An archive with num 1 drops to
                        // 0 and is deleted; one with num 4 is updated to 3.
                        var archive = archives.Single(ar => ar.year == blog.posttime.Year && ar.month == blog.posttime.Month);
                        archive.num -= 1;
                        if (archive.num > 0)
                            ProviderManager.Factory.Archive.Update(provider, archive);
                        else
                            ProviderManager.Factory.Archive.Delete(provider, archive.id);

                        var user = ProviderManager.Factory.User.Get(provider, blog.postuser);
                        user.postnum -= 1;
                        ProviderManager.Factory.User.Update(provider, user);

                        var tags = blog.tags.Split(',');
                        foreach (var t in tags)
                        {
                            if (t.Length > 0)
                            {
                                var tag = ProviderManager.Factory.Tag.Get(provider, t);
                                tag.num -= 1;
                                // Tags follow the same rule: a count that reaches 0 deletes the
                                // tag.
                                if (tag.num > 0)
                                    ProviderManager.Factory.Tag.Update(provider, tag);
                                else
                                    ProviderManager.Factory.Tag.Delete(provider, tag.id);
                            }
                        }
                    }

                    var state = State.Get(provider);
                    // Totals are applied once after the loop: e.g. two posts with 3 and 1 comments
                    // lower blognum by 2 and commentnum by 4.
                    state.blognum -= blogs.Count;
                    state.commentnum -= commentnum;
                    state.tracknum -= tracknum;
                    State.Update(provider, state);
                }
                ProviderManager.Factory.Category.Delete(provider, id);
                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                throw new Exception("删除该分类错误.", ex);
            }
            // Reached only after commit, since the catch rethrows.
            Category.Remove();
        }

        /// <summary>
        /// 添加分类
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="category"></param>
        public static void Insert(Data.IDbProvider provider, lb_category category)
        {
            // No transaction here; the cache is reset after the insert.
            ProviderManager.Factory.Category.Insert(provider, category);
            Remove();
        }

        public static void Remove()
        {
            // Taking the lock orders this reset against a reload in progress in Get.
            lock (lockObject)
            {
                categoryList = null;
            }
        }
    }
}
