/*
 * Thin service over the file store chosen by ProviderManager.Factory, passing each call through
 * with the caller's provider; only InsertAndGet adds logic of its own.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Service
{
    public static class File
    {
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.File.Count(provider);
        }

        public static lb_file Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.File.Get(provider, id);
        }

        public static IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            return ProviderManager.Factory.File.Get(provider, pageSize, currentPage);
        }

        public static void Insert(IDbProvider provider, lb_file file)
        {
            ProviderManager.Factory.File.Insert(provider, file);
        }

        /// <summary>
        /// Returns the stored row for a new file by inserting it and then reading page 1 of size 1,
        /// the file with the highest id, inside one transaction. This relies on the new row having
        /// the highest id, and the object passed in is replaced by the one read back.
        /// </summary>
        public static lb_file InsertAndGet(IDbProvider provider, lb_file file)
        {
            provider.BeginTransaction();
            try
            {
                ProviderManager.Factory.File.Insert(provider, file);
                file = ProviderManager.Factory.File.Get(provider, 1, 1)[0];
                provider.Commit();
                return file;
            }
            catch
            {
                provider.Rollback();
                throw;
            }
        }

        public static void Update(IDbProvider provider, lb_file file)
        {
            ProviderManager.Factory.File.Update(provider, file);
        }

        public static void Delete(IDbProvider provider, int id)
        {
            ProviderManager.Factory.File.Delete(provider, id);
        }
    }
}
