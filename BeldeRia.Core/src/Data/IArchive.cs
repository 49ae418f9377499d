/*
 * Declares archive storage, with each call run on the caller's IDbProvider, so the caller owns the
 * connection and any transaction around these calls.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IArchive
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_archive archive);

        void Update(IDbProvider provider, lb_archive archive);

        void Delete(IDbProvider provider, int id);

        /// <summary>
        /// Overload keyed by year and month instead of by id.
        /// </summary>
        void Delete(IDbProvider provider, int year, int month);

        lb_archive Get(IDbProvider provider, int id);

        lb_archive Get(IDbProvider provider, int year, int month);

        IList<lb_archive> Get(IDbProvider provider);
    }
}
