/*
 * Declares guestbook entry storage on the caller's IDbProvider, with entries counted or listed
 * either page by page or under a parent id.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IGuestBook
    {
        void Insert(IDbProvider provider, lb_guestbook entity);

        void Update(IDbProvider provider, lb_guestbook entity);

        void Delete(IDbProvider provider, int id);

        int Count(IDbProvider provider);

        int Count(IDbProvider provider, int parentid);

        lb_guestbook Get(IDbProvider provider, int id);

        /// <summary>
        /// istop and isshow are nullable bools, so either may be passed as null.
        /// </summary>
        IList<lb_guestbook> GetList(IDbProvider provider, int pageSize, int currentPage, bool? istop, bool? isshow);

        IList<lb_guestbook> GetList(IDbProvider provider, int parentId, bool? isshow);
    }
}
