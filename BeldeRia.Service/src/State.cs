/*
 * Keeps the blog statistics row as a static singleton loaded on demand. Update writes the entity
 * and then stores that same instance as the cached value, unlike Config, which clears its cache.
 * Remove clears the field so the next Get loads the row again.
 */
using System.Web;
using System.Web.UI;

using BeldeRia.Data;
using BeldeRia.Entity;


namespace BeldeRia.Service
{
    /// <summary>
    /// 博客数据的统计信息<br />[单例模式]
    /// </summary>
    public static class State
    {
        private static lb_state _state = null;
        private static object lockObject = new object();//lock类型obj

        /// <summary>
        /// 装载对象
        /// </summary>
        public static void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                _state = ProviderManager.Factory.State.Get(provider);
            }
        }

        /// <summary>
        /// 获取博客统计对象
        /// </summary>
        /// <param name="provider">数据提供者</param>
        public static lb_state Get(IDbProvider provider)
        {
            // The check runs without the lock, so concurrent first calls may each run Load; the
            // value assigned last is the one kept.
            if (_state == null) 
            {
                Load(provider);
            }
            return _state;
        }

        /// <summary>
        /// 更新状态信息实体
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="state">状态信息实体</param>
        public static void Update(IDbProvider provider, lb_state state)
        {
            ProviderManager.Factory.State.Update(provider, state);
            lock (lockObject)
            {
                // Callers such as Track change the object returned by Get and pass it back, so the
                // cached instance already holds the new numbers when this assignment runs.
                _state = state;
            }
        }

        /// <summary>
        /// 清除对象缓存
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
