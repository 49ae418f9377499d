/*
 * Trackback service. Counts and reads forward to the data factory's Track accessor. Insert and
 * Delete keep two counters in step inside one transaction: the site-wide tracknum held through
 * State and the parent blog's tracknum. Unlike Comment, neither method calls State.Remove
 * afterwards; the cached State is left as State.Update set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service
{
    public static class Track
    {
        private static readonly object StateLock = new object();
        /// <summary>
        /// 获取引用总数
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <returns>引用总数</returns>
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.Track.Count(provider);
        }
        /// <summary>
        /// 获取指定日志的引用总数
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="blogid">日志id</param>
        /// <returns>引用总数</returns>
        public static int Count(IDbProvider provider,int blogid)
        {
            // Per-blog count, through CountFromBlogID.
            return ProviderManager.Factory.Track.CountFromBlogID(provider, blogid);
        }
        /// <summary>
        /// 获取指定的引用
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">引用id</param>
        /// <returns>引用信息</returns>
        public static lb_track Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Track.Get(provider, id);
        }
        /// <summary>
        /// 获取指定分页大小及当前页的引用清单
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <returns>引用清单</returns>
        public static IList<lb_track> Get(IDbProvider provider,int pageSize,int currentPage)
        {
            return ProviderManager.Factory.Track.Get(provider, pageSize, currentPage);
        }
        /// <summary>
        /// 获取指定日志的全部引用清单
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="blogid">日志id</param>
        /// <returns>引用清单</returns>
        public static IList<lb_track> GetFromBlogID(IDbProvider provider, int blogid)
        {
            // The unpaged overload returns every trackback of the blog.
            return ProviderManager.Factory.Track.GetFromBlogID(provider, blogid);
        }
        /// <summary>
        /// 获取指定日志的引用清单(支持分页)
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="blogid">日志id</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <returns>引用清单</returns>
        public static IList<lb_track> GetFromBlogID(IDbProvider provider,int blogid,int pageSize,int currentPage)
        {
            // Paged variant, with the paging arguments forwarded unchanged.
            return ProviderManager.Factory.Track.GetFromBlogID(provider, blogid, pageSize, currentPage);
        }
        /// <summary>
        /// 添加新的引用
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="track">引用信息</param>
        public static void Insert(IDbProvider provider, lb_track track)
        {
            // Order inside the transaction: site counter, blog counter, then the trackback row. A
            // missing blog throws before the row is written.
            lb_state state = null;
            provider.BeginTransaction();
            try
            {
                // State.Get returns the shared cached object, so the increment is visible to other
                // callers as soon as it happens.
                state = State.Get(provider);
                lock (StateLock)
                {
                    state.tracknum += 1;
                    State.Update(provider, state);
                }
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, track.blogid);
                blog.tracknum += 1;
                ProviderManager.Factory.Blog.Update(provider, blog);
                ProviderManager.Factory.Track.Insert(provider, track);
                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                if (state != null)
                {
                    lock (StateLock)
                    {
                        state.tracknum -= 1;
                    }
                }
                // Rethrown wrapped, with the original as the inner exception, after the rollback.
                throw new Exception("添加新track信息失败.", ex);
            }
        }
        /// <summary>
        /// 更新一条引用信息.
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="track">引用信息</param>
        public static void Update(IDbProvider provider, lb_track track)
        {
            ProviderManager.Factory.Track.Update(provider, track);
        }
        /// <summary>
        /// 删除指定的引用
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">引用id</param>
        public static void Delete(IDbProvider provider, int id)
        {
            // Decrements the site counter first, then loads the trackback to find its blog. An
            // unknown id fails at that read, and the transaction rolls back.
            lb_state state = null;
            provider.BeginTransaction();
            try
            {
                state = State.Get(provider);
                lock (StateLock)
                {
                    state.tracknum -= 1;
                    State.Update(provider, state);
                }
                // Must be read before the delete, because its blogid is needed to adjust that
                // blog's counter.
                lb_track tr = ProviderManager.Factory.Track.Get(provider, id);
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, tr.blogid);
                blog.tracknum -= 1;
                ProviderManager.Factory.Blog.Update(provider, blog);
                // The row is removed last, once both counters are updated.
                ProviderManager.Factory.Track.Delete(provider, id);
                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                if (state != null)
                {
                    lock (StateLock)
                    {
                        state.tracknum += 1;
                    }
                }
                throw new Exception("删除指定的track失败.", ex);
            }
        }
    }
}
