/*
 * Declares track record storage on the caller's IDbProvider, either across all records or for one
 * blog id, with counts, paged and unpaged lists and bulk deletion.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface ITrack
    {
        int Count(IDbProvider provider);
        int CountFromBlogID(IDbProvider provider, int blogID);

        void Insert(IDbProvider provider, lb_track track);

        void Update(IDbProvider provider, lb_track track);

        void Delete(IDbProvider provider, int id);
        void DeleteFromBlogID(IDbProvider provider, int id);

        lb_track Get(IDbProvider provider, int id);

        IList<lb_track> Get(IDbProvider provider, int pageSize, int currentPage);

        IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID);
        /// <summary>
        /// Paged form of GetFromBlogID. The overload above takes no paging and returns the whole
        /// list for the blog.
        /// </summary>
        IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage);
    }
}
