/*
 * Declares basic create, read, update and delete for user types on the caller's IDbProvider,
 * including an unpaged fetch of all types.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IUserType
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_usertype type);

        void Update(IDbProvider provider, lb_usertype type);

        void Delete(IDbProvider provider, int id);

        lb_usertype Get(IDbProvider provider, int id);

        IList<lb_usertype> Get(IDbProvider provider);
    }
}
