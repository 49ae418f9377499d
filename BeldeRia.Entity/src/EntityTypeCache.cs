/*
 * Keeps one TableInfo per runtime type in a dictionary guarded by a single lock, so several
 * threads can store and read table metadata. Nothing here builds a TableInfo, so Get returns null
 * for a type until some caller has done an Insert for it.
 */
namespace BeldeRia.Entity
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    
    public static class EntityTypeCache
    {
        private static Dictionary<Type, TableInfo> cache;
        private static readonly object _synLock;

        static EntityTypeCache()
        {
            _synLock = new object();
            cache = new Dictionary<Type, TableInfo>();
        }

        public static TableInfo Get<EntityType>() where EntityType: IEntity
        {
            Type key = typeof(EntityType);
            return Get(key);
        }

        /// <summary>
        /// A miss returns null instead of throwing, so the caller must check for it, then build and
        /// Insert the metadata itself. A null type makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public static TableInfo Get(Type type)
        {
            TableInfo info;
            lock (_synLock)
            {
                if (!cache.TryGetValue(type, out info))
                {
                    info = null;
                }
            }
            return info;
        }

        /// <summary>
        /// Uses the runtime type, so an lb_blog passed as its base type still finds the lb_blog
        /// entry. A null entity throws at GetType.
        /// </summary>
        public static TableInfo Get(IEntity entity)
        {
            Type type = entity.GetType();
            return Get(type);
        }

        public static void Insert(IEntity entity, TableInfo info)
        {
            Type type = entity.GetType();
            Insert(type, info);
        }

        public static void Insert(Type type, TableInfo info)
        {
            lock (_synLock)
            {
                // The first Insert for a type wins. Later ones, even with different info, are
                // ignored silently rather than overwriting or throwing, so two threads racing to
                // build metadata leave exactly one copy.
                if (cache.ContainsKey(type))
                {
                    return;
                }
                cache.Add(type, info);
            }
        }
    }
}
