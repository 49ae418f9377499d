/*
 * Holds the site configuration row in a static field. It is loaded on the first Get and dropped by
 * Update or Remove, so the next Get reloads it from the database. Get reads the field once into a
 * local and takes lockObject only when it is null, re-checking inside the lock so concurrent first
 * requests run a single load. Load re-enters the same lock from inside Get, which a C# Monitor
 * allows.
 */
using System.Web;
using System.Web.UI;

using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service
{
    public static class Config
    {
        /// <summary>
        /// 站点配置信息
        /// </summary>
        private static lb_config config = null;
        private static object lockObject = new object();//lock类型obj

        /// <summary>
        /// 装载对象
        /// </summary>
        public static void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                config = ProviderManager.Factory.Config.Get(provider);
            }
        }

        /// <summary>
        /// 获取config
        /// </summary>
        /// <param name="provider">数据提供者</param>
        public static lb_config Get(IDbProvider provider)
        {
            // Reading into a local keeps the returned value consistent even if Remove sets the
            // field to null during the call.
            lb_config current = config;
            if (current == null) 
            {
                lock (lockObject)
                {
                    if (config == null)
                    {
                        Load(provider);
                    }
                    current = config;
                }
            }
            return current;
        }

        /// <summary>
        /// 更新Config实体
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="config">配置实体</param>
        public static void Update(IDbProvider provider, lb_config config)
        {
            ProviderManager.Factory.Config.Update(provider, config);
            // The updated entity is not cached here; the field is cleared, so the next Get reads
            // the stored row again.
            Remove();
        }

        /// <summary>
        /// 清除对象缓存
        /// </summary>
        public static void Remove()
        {
            lock (lockObject)
            {
                config = null;
            }
        }
    }
}
