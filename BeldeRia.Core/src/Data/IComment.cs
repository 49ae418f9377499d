/*
 * Declares comment storage on the caller's IDbProvider, filtered by CommentState and optionally by
 * blog id, with counts that match the paged list fetches.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IComment
    {
        int Count(IDbProvider provider, CommentState state);

        int Count(IDbProvider provider, int blogID, CommentState state);

        void Insert(IDbProvider provider, lb_comment comment);

        void Update(IDbProvider provider, lb_comment comment);

        void Delete(IDbProvider provider, int id);
        /// <summary>
        /// Removes the comments tied to blogID, while Delete takes a single comment id.
        /// </summary>
        void DeleteFromBlogID(IDbProvider provider, int blogID);

        lb_comment Get(IDbProvider provider, int id);

        IList<lb_comment> Get(IDbProvider provider, int pageSize, int currentPage, CommentState state);

        IList<lb_comment> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage, CommentState state);
    }
}
