/*
 * A static front for attachment records that forwards each call to the data factory's File
 * accessor with the caller's provider. Only InsertAndGet wraps its work in a transaction; the
 * other methods run in whatever transaction state the provider is in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service
{
    /// <summary>
    /// 附件管理
    /// </summary>
    public static class File
    {
        /// <summary>
        /// 获取附件数量
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <returns>附件数量</returns>
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.File.Count(provider);
        }

        /// <summary>
        /// 获取附件信息
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">附件id</param>
        /// <returns>附件信息</returns>
        public static lb_file Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.File.Get(provider, id);
        }

        /// <summary>
        /// 获取附件清单(支持分页)
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="pageSize">单页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <returns>附件信息清单</returns>
        public static IList<lb_file> Get(IDbProvider provider,int pageSize,int currentPage)
        {
            return ProviderManager.Factory.File.Get(provider, pageSize, currentPage);
        }

        /// <summary>
        /// 添加新的附件
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="file">附件信息</param>
        public static void Insert(IDbProvider provider, lb_file file)
        {
            ProviderManager.Factory.File.Insert(provider, file);
        }

        /// <summary>
        /// Inserts the file and returns the record the paged query lists first, not the argument
        /// object. The insert and the read share one transaction, so an error in either undoes
        /// both.
        /// </summary>
        public static lb_file InsertAndGet(IDbProvider provider, lb_file file)
        {
            provider.BeginTransaction();
            try
            {
                ProviderManager.Factory.File.Insert(provider, file);
                // Page size 1, page 1: the single first row of the listing. An empty result makes
                // [0] throw, which rolls back the insert.
                file =  ProviderManager.Factory.File.Get(provider, 1, 1)[0];
                provider.Commit();
                return file;
            }
            catch
            {
                provider.Rollback();
                // A bare throw rethrows with the original stack trace, after the rollback has run.
                throw;
            }
        }
        /// <summary>
        /// 更新附件信息
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="file">附件信息</param>
        public static void Update(IDbProvider provider, lb_file file)
        {
            ProviderManager.Factory.File.Update(provider, file);
        }

        /// <summary>
        /// 删除附件信息(无法删除已经绑定到日志的附件)
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">附件id</param>
        public static void Delete(IDbProvider provider, int id)
        {
            ProviderManager.Factory.File.Delete(provider, id);
        }
    }
}
