/*
 * Builds table metadata for an entity type from its attributes: the TableAttribute on the class,
 * and for each public property its ColumnAttribute, LinkTableAttribute and LinkTablesAttribute.
 * The first request for a type stores the result in EntityTypeCache, and later calls return the
 * cached TableInfo. All the public instance helpers go through GetInfo(Type).
 */
namespace BeldeRia.Core.Data
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using BeldeRia.Core.Entities;
    using BeldeRia.Core.Reflection;

    public abstract class BaseEntityHelper
    {
        public TableAttribute GetTableInfo(IEntity entity)
        {
            TableInfo info = GetInfo(entity);
            return info.Table;
        }

        public ColumnAttribute[] GetColumnInfo(IEntity entity)
        {
            TableInfo info = GetInfo(entity);
            return info.Columns;
        }

        private TableInfo GetInfo(IEntity entity)
        {
            Type t = entity.GetType();
            return GetInfo(t);
        }

        private TableInfo GetInfo<EntityType>()
        {
            Type t = typeof(EntityType);
            return GetInfo(t);
        }

        public LinkTableAttribute[] GetLinkTable(IEntity entity)
        {
            TableInfo info = GetInfo(entity);
            return info.LinkTable;
        }

        public LinkTablesAttribute[] GetLinkTables(IEntity entity)
        {
            TableInfo info = GetInfo(entity);
            return info.LinkTables;
        }

        public TableInfo GetInfo(Type type)
        {
            // Once a type is cached, its attributes are not read again.
            TableInfo info = EntityTypeCache.Get(type);

            if (info == null)
            {
                // The type must carry a TableAttribute. Otherwise the array is empty, table[0]
                // below throws, and nothing is cached.
                TableAttribute[] table = type.GetCustomAttributes(typeof(TableAttribute), false) as TableAttribute[];

                List<ColumnAttribute> columns = new List<ColumnAttribute>();
                List<LinkTableAttribute> links = new List<LinkTableAttribute>();
                List<LinkTablesAttribute> lt = new List<LinkTablesAttribute>();
                PropertyInfo[] properties = type.GetProperties();

                foreach (PropertyInfo property in properties)
                {
                    ColumnAttribute[] column = property.GetCustomAttributes(typeof(ColumnAttribute), false) as ColumnAttribute[];
                    // LinkTablesAttribute derives from LinkTableAttribute, so this query also
                    // returns it. A property marked with LinkTablesAttribute therefore appears in
                    // both the link and linktables lists.
                    LinkTableAttribute[] link = property.GetCustomAttributes(typeof(LinkTableAttribute), false) as LinkTableAttribute[];
                    LinkTablesAttribute[] linktables = property.GetCustomAttributes(typeof(LinkTablesAttribute), false) as LinkTablesAttribute[];

                    // Only the first attribute of each kind is kept for a property, and properties
                    // without one add nothing.
                    if (column.Length > 0)
                    {
                        columns.Add(column[0]);
                    }

                    if (link.Length > 0)
                    {
                        links.Add(link[0]);
                    }

                    if (linktables.Length > 0)
                    {
                        lt.Add(linktables[0]);
                    }
                }

                info = new TableInfo();
                info.Table = table[0];
                info.Columns = columns.ToArray();
                info.Properties = type.GetFastProperties();
                info.LinkTable = links.ToArray();
                info.LinkTables = lt.ToArray();

                EntityTypeCache.Insert(type, info);
            }

            return info;
        }
    }
}
