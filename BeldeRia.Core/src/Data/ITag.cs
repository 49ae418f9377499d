/*
 * Declares tag storage on the caller's IDbProvider, where a single tag is found or removed by id
 * or by name, and lists come in pages.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface ITag
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_tag tag);

        void Update(IDbProvider provider, lb_tag tag);

        void Delete(IDbProvider provider, int id);
        void Delete(IDbProvider provider, string tagName);

        lb_tag Get(IDbProvider provider, int id);
        lb_tag Get(IDbProvider provider, string tagName);

        IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage);
        /// <summary>
        /// Takes the same paging arguments as Get above.
        /// </summary>
        IList<lb_tag> GetOrderByHot(IDbProvider provider, int pageSize, int currentPage);
    }
}
