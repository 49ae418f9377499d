/*
 * Caches, for each (year, month) pair, the list of day numbers that Blog.GetWriteDays returns, so
 * repeated calendar requests skip the database. Get looks up and fills the dictionary under a lock
 * on the dictionary itself. Clear and Delete take the same lock, so after posts change a caller
 * must drop the affected month or the whole cache, or Get keeps serving the old days.
 */
using System.Collections.Generic;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;
using BeldeRia.Core.Service;

namespace BeldeRia.Core.Cache
{
    /// <summary>
    /// 日历缓存<br/>
    /// 需要在日志添加，修改，删除时进行清理
    /// </summary>
    public static class CalendarCache
    {
        /// <summary>
        /// maxsize serves both as the dictionary's initial capacity and as the eviction threshold
        /// checked in Get.
        /// </summary>
        private static int maxsize = 50;
        private static Dictionary<Pair<int, int>, IList<int>> calendarCache = new Dictionary<Pair<int, int>, IList<int>>(maxsize);

        /// <summary>
        /// 获取日志日历,若缓存无命中则请求数据库<br/>
        /// 若超出缓存上限则清空缓存
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <returns></returns>
        public static IList<int> Get(IDbProvider provider, int year, int month)
        {
            IList<int> days = null;
            Pair<int, int> calendar = new Pair<int, int>(year, month);
            lock (calendarCache)
            {
                if (!calendarCache.TryGetValue(calendar, out days))
                {
                    // The database call runs while the lock is held, so concurrent misses for
                    // other months wait until it returns.
                    days = Blog.GetWriteDays(provider, year, month);
                    // Eviction is all or nothing and checks Count > maxsize before adding. The
                    // dictionary therefore grows to 51 entries, and the 52nd distinct month clears
                    // it and restarts with one entry.
                    if (calendarCache.Count > maxsize) calendarCache.Clear();
                    calendarCache.Add(calendar, days);
                }
            }
            // The list returned is the cached instance itself, shared by every caller asking for
            // the same month.
            return days;
        }

        /// <summary>
        /// 清空日历缓存
        /// </summary>
        public static void Clear()
        {
            lock (calendarCache) calendarCache.Clear();
        }

        /// <summary>
        /// 清理指定Calendar缓存
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        public static void Delete(int year, int month)
        {
            Pair<int, int> calendar = new Pair<int, int>(year, month);
            lock (calendarCache) calendarCache.Remove(calendar);
        }
    }
}
