/*
 * Service layer for trackbacks. Most methods pass straight through to
 * ProviderManager.Factory.Track. Insert and Delete also keep two counters in step: the global
 * tracknum in the State singleton and the per-post tracknum on the lb_blog row. Both run inside a
 * provider transaction, so the counter writes and the trackback row change commit or roll back
 * together. Any failure is rethrown as a new Exception whose InnerException holds the cause.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service
{
    /// <summary>
    /// 引用通告
    /// </summary>
    public static class Track
    {
        /// <summary>
        /// 获取引用总数
        /// </summary>
        /// <param name="provider">数据提供者</param>
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.Track.Count(provider);
        }

        /// <summary>
        /// 指定日志的引用总数
        /// </summary>
        /// <param name="provider">数据提供者</param>
        public static int Count(IDbProvider provider, int blogid)
        {
            // Counts only the trackbacks attached to the given blog post, unlike the overload
            // above, which counts all of them.
            return ProviderManager.Factory.Track.CountFromBlogID(provider, blogid);
        }

        /// <summary>
        /// 获取引用
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="id">引用ID</param>
        public static lb_track Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Track.Get(provider, id);
        }

        /// <summary>
        /// 读取多条引用
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="currentPage">当前的页码</param>
        public static IList<lb_track> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            return ProviderManager.Factory.Track.Get(provider, pageSize, currentPage);
        }

        /// <summary>
        /// 获取指定日志下的所有引用
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="blogid">日志ID</param>
        public static IList<lb_track> GetFromBlogID(IDbProvider provider, int blogid)
        {
            return ProviderManager.Factory.Track.GetFromBlogID(provider, blogid);
        }

        /// <summary>
        /// 获取指定日志下的引用(分页读取)
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="blogid">日志ID</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页码</param>
        /// <returns></returns>

        public static IList<lb_track> GetFromBlogID(IDbProvider provider, int blogid, int pageSize, int currentPage)
        {
            return ProviderManager.Factory.Track.GetFromBlogID(provider, blogid, pageSize, currentPage);
        }

        /// <summary>
        /// 添加新的引用信息
        /// 该模块中需要操作state表和blog表部分
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="track">引用信息实体</param>
        public static void Insert(IDbProvider provider, lb_track track)
        {
            //启动事务进行数据添加，考虑到对blog的commentnum的更新
            provider.BeginTransaction();
            // The steps run in order: state, blog, then the trackback row. If any step throws,
            // Rollback undoes the database writes done so far.
            try
            {
                //更新state表中tracknum信息
                lb_state state = State.Get(provider);
                // State.Get returns the cached instance, so this increment changes the object
                // other State.Get callers see. For example, tracknum 10 becomes 11, and
                // State.Update then stores that same object.
                state.tracknum += 1;
                State.Update(provider, state);
                
                //更新blog表中tracknum信息
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, track.blogid);
                // The per-post counter is raised on the post named by track.blogid, read in the
                // same transaction.
                blog.tracknum += 1;
                ProviderManager.Factory.Blog.Update(provider, blog);

                //添加引用信息
                ProviderManager.Factory.Track.Insert(provider, track);

                //提交事务
                provider.Commit();
            }
            catch (Exception exc)
            {
                provider.Rollback();
                // The wrapping hides the original exception type; callers must inspect
                // InnerException to see the cause.
                throw new Exception("添加新track信息失败.", exc);
            }
        }

        /// <summary>
        /// 更新引用信息
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="track">引用实体</param>
        public static void Update(IDbProvider provider, lb_track track)
        {
            // Only the trackback row changes; neither tracknum counter is adjusted here.
            ProviderManager.Factory.Track.Update(provider, track);
        }

        /// <summary>
        /// 删除引用信息
        /// 该模块中需要操作state表和blog表部分
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="id">引用信息ID</param>
        public static void Delete(IDbProvider provider, int id)
        {
            // Delete reverses Insert: both counters drop by one before the row is removed, all in
            // one transaction.
            provider.BeginTransaction();
            try
            {
                //更新state表中tracknum信息
                lb_state state = State.Get(provider);
                // For example, a global tracknum of 11 becomes 10, and State.Update keeps this
                // same object as the cached value.
                state.tracknum -= 1;
                State.Update(provider, state);

                //获取改动删除引用信息
                lb_track track = ProviderManager.Factory.Track.Get(provider, id);

                //更新blog表中tracknum信息
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, track.blogid);
                blog.tracknum -= 1;
                ProviderManager.Factory.Blog.Update(provider, blog);

                //删除引用信息
                ProviderManager.Factory.Track.Delete(provider, id);

                //提交事务
                provider.Commit();
            }
            catch (Exception exc)
            {
                // The rollback undoes the counter and row writes made in this transaction before
                // the wrapped exception is thrown.
                provider.Rollback();
                throw new Exception("删除指定的track失败.", exc);
            }
        }
    }
}
