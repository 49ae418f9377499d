/*
 * Declares friend link storage on the caller's IDbProvider.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IFriendLink
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_friendlink link);

        void Update(IDbProvider provider, lb_friendlink link);

        void Delete(IDbProvider provider, int id);

        lb_friendlink Get(IDbProvider provider, int id);

        IList<lb_friendlink> Get(IDbProvider provider);

        /// <summary>
        /// FriendLinkState is a flags enum, so selectState may combine bits, for example Show |
        /// Index is 0x000C.
        /// </summary>
        IList<lb_friendlink> Get(IDbProvider provider, FriendLinkState selectState);
    }
}
