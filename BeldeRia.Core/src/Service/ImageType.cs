/*
 * Keeps the list of image categories in a static field shared by all requests, and Get loads it on
 * first use. Insert, Update and Delete reload it after writing, and Remove clears it so the next
 * Get reloads. Lookups of a single category go straight to the database.
 */
using System.Collections.Generic;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Cache;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Service
{
    public static class ImageType
    {
        private static IList<lb_imagetype> imagetypeList = null;
        private static object lockObject = new object();

        public static void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                // The list is wrapped read-only, so callers of Get cannot change the shared cache.
                imagetypeList = (ProviderManager.Factory.ImageType.Get(provider) as List<lb_imagetype>).AsReadOnly();
            }
        }
        public static IList<lb_imagetype> Get(IDbProvider provider)
        {
            var list = imagetypeList;
            if (list == null)
            {
                lock (lockObject)
                {
                    if (imagetypeList == null)
                        Load(provider);
                    list = imagetypeList;
                }
            }
            return list;
        }
        public static lb_imagetype Get(IDbProvider provider, int id)
        {
            // Any failure of the single lookup is turned into null rather than thrown.
            try
            {
                return ProviderManager.Factory.ImageType.Get(provider, id);
            }
            catch
            {
                return null;
            }
        }
        public static void Update(IDbProvider provider, lb_imagetype imagetype)
        {
            ProviderManager.Factory.ImageType.Update(provider, imagetype);
            Load(provider);
        }
        public static void Delete(IDbProvider provider, int id)
        {
            // The category and the images carrying its type id are removed in one transaction. On
            // failure both are rolled back before the exception is rethrown.
            provider.BeginTransaction();
            try
            {
                ProviderManager.Factory.ImageType.Delete(provider, id);
                ProviderManager.Factory.Image.DeleteFromTypeID(provider, id);
                Load(provider);
                provider.Commit();
            }
            catch
            {
                provider.Rollback();
                throw;
            }
        }
        public static void Insert(IDbProvider provider, lb_imagetype imagetype)
        {
            ProviderManager.Factory.ImageType.Insert(provider, imagetype);
            Load(provider);
        }
        public static void Remove()
        {
            lock (lockObject)
            {
                imagetypeList = null;
            }
        }
    }
}
