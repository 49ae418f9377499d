using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service
{
    /// <summary>
    /// 附件信息
    /// </summary>
    public static class File
    {
        /// <summary>
        /// 获取附件信息
        /// </summary>
        /// <param name="provider">数据提供者</param>
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.File.Count(provider);
        }

        /// <summary>
        /// 获取附件信息
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="id">附件ID</param>
        public static lb_file Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.File.Get(provider, id);
        }

        /// <summary>
        /// 读取多条附件信息
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="currentPage">当前的页码</param>
        /// <returns></returns>
        public static IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            return ProviderManager.Factory.File.Get(provider, pageSize, currentPage);
        }

        /// <summary>
        /// 添加新的附件信息
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="file">附件实体类</param>
        public static void Insert(IDbProvider provider, lb_file file)
        {
            ProviderManager.Factory.File.Insert(provider, file);
        }

        /// <summary>
        /// 添加新的附件信息，并返回添加后的附件实体
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="file">附件实体</param>
        /// <returns></returns>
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

        /// <summary>
        /// 更新附件信息
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="file">附件实体</param>
        public static void Update(IDbProvider provider, lb_file file)
        {
            ProviderManager.Factory.File.Update(provider, file);
        }

        /// <summary>
        /// 删除附件信息
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="id">附件ID</param>
        public static void Delete(IDbProvider provider, int id)
        {
            ProviderManager.Factory.File.Delete(provider, id);
        }
    }
}
