/*
 * Builds a cached TableInfo for an entity type, describing its table, its columns and its link
 * attributes. The public accessors each resolve an entity's runtime type and return one part of
 * the TableInfo from GetInfo(Type). That method checks EntityTypeCache first, and only on a miss
 * reflects over the type and stores the result, so later lookups that hit the cache skip
 * reflection.
 */
namespace BeldeRia.Data {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using BeldeRia.Entity;
    using BeldeRia.Entity.Reflection;

    /// <summary>
    /// 实体帮助基类 [包含反射实体对象属性]
    /// </summary> 
    public abstract class BaseEntityHelper {
        #region 获取实体对应表信息

        /// <summary>
        /// 获取表信息
        /// </summary>  
        public TableAttribute GetTableInfo(IEntity entity) {
            return GetInfo(entity).Table;
        }

        /// <summary>
        /// 获取列信息
        /// </summary> 
        public ColumnAttribute[] GetColumnInfo(IEntity entity) {
            return GetInfo(entity).Columns;
        }

        /// <summary>
        /// 获取实体信息
        /// </summary>
        private TableInfo GetInfo(IEntity entity) {
            // Uses the runtime type, so an instance of a subclass resolves to the attributes of
            // that subclass.
            return GetInfo(entity.GetType());
        }

        private TableInfo GetInfo<EntityType>() {
            var entityType = typeof(EntityType);
            return GetInfo(entityType);
        }
        #endregion

        #region 获取实体链接表信息
        /// <summary>
        /// 获取链接信息
        /// </summary>
        public LinkTableAttribute[] GetLinkTable(IEntity entity) {
            return GetInfo(entity).LinkTable;
        }
        /// <summary>
        /// 获取链接信息
        /// </summary>
        public LinkTablesAttribute[] GetLinkTables(IEntity entity) {
            return GetInfo(entity).LinkTables;
        }

        #endregion
        public TableInfo GetInfo(Type type) {
            var info = EntityTypeCache.Get(type);

            if (info == null) {
                // Only attributes declared directly on the type are read (inherit is false), and
                // the first one becomes info.Table, so the type must declare a TableAttribute
                // itself.
                var ta = type.GetCustomAttributes(typeof(TableAttribute), false) as TableAttribute[];
                var ca = new List<ColumnAttribute>();
                var lk = new List<LinkTableAttribute>();
                var lks = new List<LinkTablesAttribute>();
                PropertyInfo[] propertyInfo = type.GetProperties();
                // Each public property adds at most its first Column, LinkTable and LinkTables
                // attribute. Properties without them are skipped, and the order of each list
                // follows GetProperties.
                foreach (PropertyInfo item in propertyInfo) {
                    var cols = item.GetCustomAttributes(typeof(ColumnAttribute), false) as ColumnAttribute[];
                    var link = item.GetCustomAttributes(typeof(LinkTableAttribute), false) as LinkTableAttribute[];
                    var links = item.GetCustomAttributes(typeof(LinkTablesAttribute), false) as LinkTablesAttribute[];
                    if (cols.Length > 0) {
                        ca.Add(cols[0]);
                    }
                    if (link.Length > 0) {
                        lk.Add(link[0]);
                    }
                    if (links.Length > 0) {
                        lks.Add(links[0]);
                    }
                }
            
                info = new TableInfo();
                info.Table = ta[0];
                info.Columns = ca.ToArray();
                info.Properties = type.GetFastProperties();
                info.LinkTable = lk.ToArray();
                info.LinkTables = lks.ToArray();
                // The info is cached only after every field is set, so a lookup that finds it gets
                // a complete instance.
                EntityTypeCache.Insert(type, info);
            }

            return info;
        }
    }
}
