/*
 * Keeps a static, read-only copy of the friend links that the factory's provider-only Get returns,
 * and answers Get lookups from that copy. Insert, Update and Delete write through the factory and
 * then reload the copy, so later reads see the change. Remove clears the copy so the next Get
 * reloads it. Count and GetFromDatabase go straight to the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using BeldeRia.Data;

namespace BeldeRia.Service
{
    public static class FriendLink
    {
        private static IList<lb_friendlink> linkList = null;
        private static object lockObject = new object();

        private static void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                // AsReadOnly wraps the list so callers of Get cannot add or remove entries in the
                // shared copy.
                linkList = (ProviderManager.Factory.FriendLink.Get(provider) as List<lb_friendlink>).AsReadOnly();
            }
        }

        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.FriendLink.Count(provider);
        }

        public static void Insert(IDbProvider provider, lb_friendlink link)
        {
            ProviderManager.Factory.FriendLink.Insert(provider, link);
            // Reloading right after the write keeps the cached list in step with the database.
            Load(provider);
        }

        public static void Update(IDbProvider provider, lb_friendlink link)
        {
            ProviderManager.Factory.FriendLink.Update(provider, link);
            Load(provider);
        }

        public static void Delete(IDbProvider provider, int id)
        {
            ProviderManager.Factory.FriendLink.Delete(provider, id);
            Load(provider);
        }

        /// <summary>
        /// 得到已审核的友情链接
        /// </summary>
        public static IList<lb_friendlink> Get(IDbProvider provider)
        {
            // Loads only on first use or after Remove has cleared the cache.
            if (linkList == null)
                Load(provider);
            return linkList;
        }

        /// <summary>
        /// 获取指定ID的链接
        /// </summary>
        public static lb_friendlink Get(IDbProvider provider, int id)
        {
            // Searches the cached list, so it returns null when no cached link has that id.
            return Get(provider).FirstOrDefault(l => l.id == id);
        }

        /// <summary>
        /// 直接从数据库得到友情链接
        /// </summary>
        public static IList<lb_friendlink> GetFromDatabase(IDbProvider provider, FriendLinkState selectState)
        {
            // Reads around the cache and leaves it unchanged.
            return ProviderManager.Factory.FriendLink.Get(provider, selectState);
        }

        /// <summary>
        /// 删除缓存
        /// </summary>
        public static void Remove()
        {
            lock(lockObject)
            {
                linkList = null;
            }
        }
    }
}
