/*
 * A static service over the provider factory's track store; reads and Update pass straight
 * through. Insert and Delete also keep two counters in step with the rows: the site-wide tracknum
 * in lb_state and the owning blog's tracknum. Both methods make the counter changes and the row
 * change inside one transaction on the caller's provider. They commit only when every step
 * succeeds and roll back on any exception.
 */
namespace BeldeRia.Core.Service
{
    using System;
    using System.Collections.Generic;

    using BeldeRia.Core.Entities;
    using BeldeRia.Core.Data;

    public static class Track
    {
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.Track.Count(provider);
        }

        public static int Count(IDbProvider provider, int blogid)
        {
            return ProviderManager.Factory.Track.CountFromBlogID(provider, blogid);
        }

        public static lb_track Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Track.Get(provider, id);
        }

        public static IList<lb_track> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            return ProviderManager.Factory.Track.Get(provider, pageSize, currentPage);
        }

        public static IList<lb_track> GetFromBlogID(IDbProvider provider, int blogid)
        {
            return ProviderManager.Factory.Track.GetFromBlogID(provider, blogid);
        }

        public static IList<lb_track> GetFromBlogID(IDbProvider provider, int blogid, int pageSize, int currentPage)
        {
            return ProviderManager.Factory.Track.GetFromBlogID(provider, blogid, pageSize, currentPage);
        }

        public static void Insert(IDbProvider provider, lb_track track)
        {
            provider.BeginTransaction();

            try
            {
                //Update state
                lb_state state = State.Get(provider);
                // The counters change before the track row. If the blog lookup or the insert fails
                // later, the rollback undoes these changes too.
                state.tracknum += 1;
                State.Update(provider, state);

                //Update Blog
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, track.blogid);
                // track.blogid must name an existing blog; if the lookup returns null, this line
                // throws and everything rolls back.
                blog.tracknum += 1;

                ProviderManager.Factory.Blog.Update(provider, blog);

                //Insert Track
                ProviderManager.Factory.Track.Insert(provider, track);

                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();

                // After rolling back, any failure is wrapped in a plain Exception, with the
                // original kept as the inner exception.
                throw new Exception("添加新track信息失败.", ex);
            }
        }

        public static void Update(IDbProvider provider, lb_track track)
        {
            ProviderManager.Factory.Track.Update(provider, track);
        }

        public static void Delete(IDbProvider provider, int id)
        {
            provider.BeginTransaction();

            try
            {
                //Update state
                lb_state state = State.Get(provider);
                // The state counter drops before the track is loaded. A missing id leaves track
                // null, so the blog lookup throws and the rollback restores the count.
                state.tracknum -= 1;
                State.Update(provider, state);

                lb_track track = ProviderManager.Factory.Track.Get(provider, id);

                //Update Blog
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, track.blogid);
                blog.tracknum -= 1;

                ProviderManager.Factory.Blog.Update(provider, blog);

                // The row is deleted last, after both counters have been lowered.
                ProviderManager.Factory.Track.Delete(provider, id);

                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                throw new Exception("删除指定的track失败.", ex);
            }
        }
    }
}
