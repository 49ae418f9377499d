/*
 * Declares file record storage on the caller's IDbProvider. The list fetch is paged by pageSize
 * and currentPage and takes no state filter.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IFile
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_file file);

        void Update(IDbProvider provider, lb_file file);

        void Delete(IDbProvider provider, int id);

        lb_file Get(IDbProvider provider, int id);

        IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage);
    }
}
