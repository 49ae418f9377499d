/*
 * Declares image storage on the caller's IDbProvider, where images are grouped by type id for
 * counting, listing and bulk deletion.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IImage
    {
        int Count(IDbProvider provider);
        int CountFromTypeID(IDbProvider provider, int typeid);

        void Insert(IDbProvider provider, lb_image image);

        void Update(IDbProvider provider, lb_image image);

        void Delete(IDbProvider provider, int id);
        /// <summary>
        /// Removes the images that have the given typeid.
        /// </summary>
        void DeleteFromTypeID(IDbProvider provider, int typeid);

        lb_image Get(IDbProvider provider, int id);

        IList<lb_image> GetFromTypeID(IDbProvider provider, int typeid);
    }
}
