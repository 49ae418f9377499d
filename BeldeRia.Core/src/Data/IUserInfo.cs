/*
 * Declares profile record storage on the caller's IDbProvider, where a record can be fetched or
 * deleted by its own id or by the owning user id.
 */
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IUserInfo
    {
        void Insert(IDbProvider provider, lb_userinfo info);

        void Update(IDbProvider provider, lb_userinfo info);

        void Delete(IDbProvider provider, int id);
        void DeleteFromUserID(IDbProvider provider, int userid);

        lb_userinfo Get(IDbProvider provider, int id);
        lb_userinfo GetFromUserID(IDbProvider provider, int userid);
    }
}
