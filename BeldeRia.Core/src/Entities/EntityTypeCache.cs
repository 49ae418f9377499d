using System;
using System.Collections.Generic;
using BeldeRia.Core.Reflection;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 实体类型缓存
    /// </summary>
    public static class EntityTypeCache
    {
        /// <summary>
        /// 缓存静态对象
        /// </summary>
        private static Dictionary<Type, TableInfo> cache;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static EntityTypeCache()
        {
            cache = new Dictionary<Type, TableInfo>();
        }

        /// <summary>
        /// 同步锁对象
        /// </summary>
        private static readonly object _synLock = new object();

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <typeparam name="EntityType">实体类型</typeparam>
        /// <returns>表信息</returns>
        public static TableInfo Get<EntityType>()
            where EntityType : IEntity
        {
            //
            // 获取类型
            //
            Type type = typeof(EntityType);

            //
            // 获取表信息
            //
            return Get(type);
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="type">对象类型</param>
        /// <returns>获取的对象</returns>
        public static TableInfo Get(Type type)
        {
            //
            // 获取表信息
            //
            TableInfo info;
            lock (_synLock)
            {
                if (!cache.TryGetValue(type, out info))
                {
                    info = null;
                }
            }

            //
            // 返回信息
            //
            return info;
        }

        /// <summary>
        /// 获取类型信息
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>表信息结果</returns>
        public static TableInfo Get(IEntity entity)
        {
            //
            // 获取类型
            //
            Type type = entity.GetType();

            //
            // 获取对象
            //
            return Get(type);
        }

        /// <summary>
        /// 插入对象
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="info">对象信息</param>
        public static void Insert(IEntity entity, TableInfo info)
        {
            //
            // 获取信息
            //
            Type type = entity.GetType();

            //
            // 插入对象
            //
            Insert(type, info);
        }

        /// <summary>
        /// 插入对象
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="info">对象信息</param>
        public static void Insert(Type type, TableInfo info)
        {
            //
            // 插入对象
            //
            lock (_synLock)
            {
                if (cache.ContainsKey(type))
                {
                    return;
                }

                cache.Add(type, info);
            }
        }
    }
}
