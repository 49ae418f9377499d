/*
 * A process-wide cache of the site's single counter row. Get loads it lazily through Load, Update
 * writes to the database and then replaces the cached instance, and Remove clears it so the next
 * Get reloads. Get reads the field without the lock, so two threads may both load, and the last
 * assignment wins.
 */
using System.Web;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service
{
    /// <summary>
    /// 站点状态管理
    /// </summary>
    public static class State
    {
        private static lb_state _state = null;

        private static object lockObject = new object();

        /// <summary>
        /// 装载站点状态信息
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        public static void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                _state = ProviderManager.Factory.State.Get(provider);
            }
        }

        /// <summary>
        /// 获取站点状态信息
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <returns>站点状态</returns>
        public static lb_state Get(IDbProvider provider)
        {
            // The cache is filled on first use. After Remove, the next Get makes a fresh database
            // read.
            if (_state == null)
                Load(provider);
            return _state;
        }

        /// <summary>
        /// 更新状态信息.
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="state">站点状态信息</param>
        public static void Update(IDbProvider provider, lb_state state)
        {
            // The database write happens before the cache swap, so a failed write leaves the
            // cached reference unchanged.
            ProviderManager.Factory.State.Update(provider, state);
            lock (lockObject)
            {
                _state = state;
            }
        }

        /// <summary>
        /// 清空站点状态信息.
        /// </summary>
        public static void Remove()
        {
            lock (lockObject)
            {
                _state = null;
            }
        }
    }

}
