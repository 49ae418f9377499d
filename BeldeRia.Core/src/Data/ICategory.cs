/*
 * Declares basic create, read, update and delete for categories, each run on the caller's
 * IDbProvider, and the fetch of all categories takes no paging.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface ICategory
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_category category);

        void Update(IDbProvider provider, lb_category category);

        void Delete(IDbProvider provider, int id);

        lb_category Get(IDbProvider provider, int id);

        IList<lb_category> Get(IDbProvider provider);
    }
}
