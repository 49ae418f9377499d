/*
 * Monthly archive counts. The full list is cached process-wide as a read-only list, loaded lazily
 * by Get and dropped by Remove. InserOneBlog and DeleteOneBlog adjust the row for one year and
 * month in the database and then clear the cache, so the next Get reloads it. A lookup by id
 * always goes to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service
{
    public static class Archive
    {
        private static IList<lb_archive> archiveList = null;

        private static object lockObject = new object();
        /// <summary>
        /// 装载数据库存档信息
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        public static void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                // The data layer must return a List<lb_archive>. Any other IList makes the as-cast
                // yield null and AsReadOnly throw.
                archiveList = (ProviderManager.Factory.Archive.Get(provider) as List<lb_archive>).AsReadOnly();
            }
        }
        /// <summary>
        /// 获取数据库存档信息
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <returns>存档清单</returns>
        public static IList<lb_archive> Get(IDbProvider provider)
        {
            if (archiveList == null)
                Archive.Load(provider);
            return archiveList;
        }
        /// <summary>
        /// 获取特定的存档
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">存档id</param>
        /// <returns>存档信息</returns>
        public static lb_archive Get(IDbProvider provider, int id)
        {
            // Bypasses the cached list and reads straight from the database.
            return ProviderManager.Factory.Archive.Get(provider, id);
        }

        /// <summary>
        /// 添加一篇新的日志至数据存档
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        public static void InserOneBlog(IDbProvider provider, int year, int month)
        {
            lb_archive archive = null;
            try
            {
                // Single throws when no row exists for the month, and the catch then creates one.
                // For example, the first post of a new month inserts a row with num 1. The
                // increment changes the cached item in place; the list is read-only, but its items
                // are not.
                archive = Get(provider).Single<lb_archive>(ar => ar.year == year && ar.month == month);
                archive.num += 1;
                ProviderManager.Factory.Archive.Update(provider, archive);
            }
            catch
            {
                archive = new lb_archive();
                archive.year = year;
                archive.month = month;
                archive.num = 1;
                ProviderManager.Factory.Archive.Insert(provider, archive);
            }
            // Clears the cache so the next Get reflects the new or updated row.
            Remove();
        }

        /// <summary>
        /// 删除某篇已存档的日志
        /// </summary>
        /// <param name="provider">数据库访问器</param>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        public static void DeleteOneBlog(IDbProvider provider, int year, int month)
        {
            lb_archive archive = null;
            try
            {
                // Decrements the month's count. A month that falls to zero, such as num 1 becoming
                // 0, has its row deleted instead of kept at zero.
                archive = Get(provider).Single<lb_archive>(ar => ar.year == year && ar.month == month);
                archive.num -= 1;
                if (archive.num > 0)
                {
                    ProviderManager.Factory.Archive.Update(provider, archive);
                }
                else
                {
                    ProviderManager.Factory.Archive.Delete(provider, archive.id);
                }
            }
            catch
            {
                // Any failure, including a missing month, surfaces as this plain exception without
                // the original as inner exception.
                throw new Exception("该月无存档日志.");
            }
            Remove();
        }

        /// <summary>
        /// 清空已装载的存档信息.
        /// </summary>
        public static void Remove()
        {
            lock (lockObject)
            {
                archiveList = null;
            }
        }
    }
}
