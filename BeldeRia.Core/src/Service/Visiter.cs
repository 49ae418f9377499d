/*
 * Thin static service that forwards visitor counts, lookups, paged lists and inserts to the
 * visitor data provider chosen by ProviderManager.Factory, with no caching.
 */
using System.Collections.Generic;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Service
{
    public static class Visiter
    {
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.Visiter.Count(provider);
        }

        public static lb_visiter Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Visiter.Get(provider, id);
        }

        public static IList<lb_visiter> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Paging is left to the provider; pageSize and currentPage are passed through
            // unchanged.
            return ProviderManager.Factory.Visiter.Get(provider, pageSize, currentPage);
        }

        public static void Insert(IDbProvider provider,lb_visiter visiter)
        {
            ProviderManager.Factory.Visiter.Insert(provider, visiter);
        }
    }
}
