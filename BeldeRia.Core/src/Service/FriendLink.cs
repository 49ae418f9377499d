/*
 * Service layer for friend links that keeps the full list in ObjectCache under one key. Reads by
 * list or by id come from that cache, which is filled from the data provider on a miss. Each
 * insert, update or delete clears the cache so the next read reloads it.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using BeldeRia.Core.Cache;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Service
{
    public static class FriendLink
    {
        private static readonly string cacheName="belderia_servicecache_frindlink";

        public static int Count(IDbProvider provider)
        { 
            return ProviderManager.Factory.FriendLink.Count(provider);
        }

        public static void Insert(IDbProvider provider,lb_friendlink link)
        {
            ProviderManager.Factory.FriendLink.Insert(provider, link);
            Remove();
        }

        public static void Update(IDbProvider provider, lb_friendlink link)
        {
            ProviderManager.Factory.FriendLink.Update(provider, link);
            Remove();
        }

        public static void Delete(IDbProvider provider,int id)
        {
            ProviderManager.Factory.FriendLink.Delete(provider, id);
            Remove();
        }

        public static IList<lb_friendlink> Get(IDbProvider provider)
        {
            // A null result means nothing is cached yet, so the list is loaded from the database
            // and stored.
            var links = ObjectCache.Get<IList<lb_friendlink>>(cacheName);
            if (links == null)
            {
                links = ProviderManager.Factory.FriendLink.Get(provider);
                ObjectCache.Insert(cacheName, links);
            }
            return links;
        }

        public static lb_friendlink Get(IDbProvider provider, int id)
        {
            // Scans the cached list and returns null when no link has that id.
            return FriendLink.Get(provider).FirstOrDefault(l => l.id == id);
        }

        /// <summary>
        /// 在数据库中取得一组内容
        /// </summary>
        /// <returns>IList</returns>
        public static IList<lb_friendlink> GetFromDatabase(IDbProvider provider, FriendLinkState selectState)
        {
            // Goes straight to the provider with the given state filter and neither reads nor
            // fills the cache.
            return ProviderManager.Factory.FriendLink.Get(provider, selectState);
        }

        public static void Remove()
        {
            // Dropping the key forces the next Get to reload the list from the database.
            ObjectCache.Remove(cacheName);
        }
    }
}
