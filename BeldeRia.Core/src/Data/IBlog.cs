/*
 * Declares blog post storage, with each call taking the caller's IDbProvider first. The count
 * methods mirror the paged list methods filter for filter, so a caller can pair a total with one
 * page of rows.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IBlog
    {
        /// <summary>
        /// Pairs with Get(provider, pageSize, currentPage, selectState). BlogState is a flags enum,
        /// so selectState may combine bits such as Show | Top.
        /// </summary>
        int Count(IDbProvider provider, BlogState selectState);
        int CountFromCategoryID(IDbProvider provider, int categoryid, BlogState selectState);
        int CountFromSearchTitle(IDbProvider provider, string searchString, BlogState selectState);
        int CountFromSearchTags(IDbProvider provider, string searchTags, BlogState selectState);
        int CountFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime, BlogState selectState);
        int CountFromUser(IDbProvider provder, string postuser, BlogState selectState);

        /// <summary>
        /// Each takes an amount num and a post id instead of a new total.
        /// </summary>
        void AddHits(IDbProvider provider, int id, int num);
        void AddCommentNum(IDbProvider provider, int id, int num);
        void AddTrackNum(IDbProvider provider, int id, int num);

        void Insert(IDbProvider provider, lb_blog blog);

        void Update(IDbProvider provider, lb_blog blog);

        void Delete(IDbProvider provider, int id);
        void DeleteFromCategoryID(IDbProvider provider, int categoryid);
        void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime);

        lb_blog Get(IDbProvider provider, int id);

        lb_blog Get(IDbProvider provider, string url);

        /// <summary>
        /// Paged overloads take pageSize and currentPage. With the matching count, 25 posts at
        /// pageSize 10 fill 3 pages.
        /// </summary>
        IList<lb_blog> Get(IDbProvider provider, int pageSize, int currentPage, BlogState selectState);
        IList<lb_blog> Get(IDbProvider provider, int categoryid, int pageSize, int currentPage, BlogState selectState);
        IList<lb_blog> Get(IDbProvider provider, DateTime startTime, DateTime endTime, int pageSize, int currentPage, BlogState selectState);

        IList<lb_blog> SearchFromTitle(IDbProvider provider, string searchString, int pageSize, int currentPage, BlogState selectState);
        IList<lb_blog> SearchFromTags(IDbProvider provider, string searchTags, int pageSize, int currentPage, BlogState selectState);

        IList<lb_blog> GetFromUser(IDbProvider provider, string postuser, int pageSize, int currentPage, BlogState selectState);

        /// <summary>
        /// Takes no paging or state arguments, unlike the filtered list methods above.
        /// </summary>
        IList<lb_blog> GetFromCategory(IDbProvider provider, int categoryid);

        /// <summary>
        /// Returns two posts as one Pair. IBlogService.GetAboutBlog documents the first as the
        /// previous post and the second as the next.
        /// </summary>
        Pair<lb_blog, lb_blog> GetAbout(IDbProvider provider, int id);

        IList<int> GetWriteDays(IDbProvider provider, int year, int month);
    }
}
