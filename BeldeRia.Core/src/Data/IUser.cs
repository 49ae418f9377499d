/*
 * Declares user storage on the caller's IDbProvider, with lookups by id or name, and with counts
 * and paged lists filtered by type or by a search name.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IUser
    {
        int Count(IDbProvider provider);

        int CountForSearch(IDbProvider provider, string searchName);

        int CountForTypeID(IDbProvider provider, int typeid);

        /// <summary>
        /// Insert returns an int, while the other write methods return nothing.
        /// </summary>
        int Insert(IDbProvider provider, lb_user user);

        void Update(IDbProvider provider, lb_user user);

        void Delete(IDbProvider provider, int id);
        void Delete(IDbProvider provider, string name);

        lb_user Get(IDbProvider provider, int id);
        lb_user Get(IDbProvider provider, string name);

        IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage);

        IList<lb_user> GetFromTypeID(IDbProvider provider, int typeid);

        IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage);

        IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage);

        /// <summary>
        /// GetAll and SearchAll take the same arguments as Get and Search.
        /// </summary>
        IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage);

        IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage);

        /// <summary>
        /// Takes many user ids in one call and returns their mail strings as a list.
        /// </summary>
        IList<string> GetMail(IDbProvider provider, int[] idArray);
    }
}
