/*
 * Keeps the site state record in the object cache. Get loads it from the database on a miss and
 * caches it. Update writes through to the database and then evicts the entry, so the next Get
 * reads the saved row.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Cache;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Service
{
    public static class State
    {
        static readonly string cacheName = "belderia_servicecache_state";

        public static lb_state Get(IDbProvider provider)
        {
            lb_state state = ObjectCache.Get<lb_state>(cacheName);
            if (state == null)
            {
                state = ProviderManager.Factory.State.Get(provider);
                ObjectCache.Insert(cacheName, state);
            }
            return state;
        }

        public static void Update(IDbProvider provider, lb_state state)
        {
            ProviderManager.Factory.State.Update(provider, state);
            Remove();
        }

        public static void Remove()
        {
            ObjectCache.Remove(cacheName);
        }
    }
}
