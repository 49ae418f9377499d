/*
 * Activity log service, forwarding every call to the data factory's Log accessor with the caller's
 * provider. No method opens a transaction. The deletions come in three forms: by id, by a start
 * and end time, and by a single cutoff used by DeleteAll.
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
    /// 日志管理
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// 获取日志总数
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <returns>日志总数</returns>
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.Log.Count(provider);
        }

        /// <summary>
        /// 根据日志id获取日志
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">日志id</param>
        /// <returns>日志详细信息</returns>
        public static lb_log Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Log.Get(provider, id);
        }

        /// <summary>
        /// 根据分页大小及当前页获取日志清单
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="pageSize">单页日志数量</param>
        /// <param name="currentPage">当前页</param>
        /// <returns>日志清单</returns>
        public static IList<lb_log> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            return ProviderManager.Factory.Log.Get(provider, pageSize, currentPage);
        }

        /// <summary>
        /// 插入新的日志
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="log">日志信息</param>
        public static void Write(IDbProvider provider, lb_log log)
        {
            // Inserts directly, without a transaction, and returns nothing about the new row.
            ProviderManager.Factory.Log.Insert(provider, log);
        }

        /// <summary>
        /// 根据指定日志id删除日志
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">日志id</param>
        public static void Delete(IDbProvider provider, int id)
        {
            ProviderManager.Factory.Log.Delete(provider, id);
        }

        /// <summary>
        /// 根据指定的时间范围删除日志
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        public static void Delete(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // Both bounds are passed unchanged; whether they are inclusive is up to the data
            // layer.
            ProviderManager.Factory.Log.DeleteFromDateTime(provider, startTime, endTime);
        }

        /// <summary>
        /// 删除全部日志
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        public static void DeleteAll(IDbProvider provider)
        {
            // Despite the name, DeleteAll passes a single cutoff of seven days before the current
            // local time. Called on the 10th at noon, the cutoff is the 3rd at noon. Which side of
            // the cutoff gets deleted is decided by the one-argument DeleteFromDateTime.
            var endTime = DateTime.Now.AddDays(-7);
            ProviderManager.Factory.Log.DeleteFromDateTime(provider, endTime);
        }
    }
}
