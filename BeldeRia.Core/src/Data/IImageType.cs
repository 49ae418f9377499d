/*
 * Declares basic create, read, update and delete for image types on the caller's IDbProvider, with
 * an unpaged fetch of all records.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data
{
    public interface IImageType
    {
        int Count(IDbProvider provider);

        void Insert(IDbProvider provider, lb_imagetype type);

        void Update(IDbProvider provider, lb_imagetype type);

        void Delete(IDbProvider provider, int id);

        lb_imagetype Get(IDbProvider provider, int id);

        IList<lb_imagetype> Get(IDbProvider provider);
    }
}
