/*
 * Bundles what is known about one entity type's table: its Table attribute, its Column attributes,
 * fast property accessors and link-table attributes. It is the value EntityTypeCache stores for
 * each type.
 */
namespace BeldeRia.Entity
{
    using BeldeRia.Entity.Reflection;

    
    public class TableInfo
    {
        /// <summary>
        /// Every field starts null, and the getters return the stored references unchecked, so
        /// whoever fills a TableInfo must set these before it is used.
        /// </summary>
        private TableAttribute _table;
        private ColumnAttribute[] _columns;
        private FastPropertyInfo[] _properties;
        private LinkTableAttribute[] _linkTable;
        private LinkTablesAttribute[] _linkTables;

        public TableAttribute Table
        {
            get
            {
                return this._table;
            }
            set
            {
                this._table = value;
            }
        }

        /// <summary>
        /// The getter returns the array reference itself, not a copy. Changing an element therefore
        /// alters the metadata for everyone sharing this instance, including any copy held by
        /// EntityTypeCache.
        /// </summary>
        public ColumnAttribute[] Columns
        {
            get
            {
                return this._columns;
            }
            set
            {
                this._columns = value;
            }
        }

        public FastPropertyInfo[] Properties
        {
            get
            {
                return this._properties;
            }
            set
            {
                this._properties = value;
            }
        }

        public LinkTableAttribute[] LinkTable
        {
            get
            {
                return this._linkTable;
            }
            set
            {
                this._linkTable = value;
            }
        }

        public LinkTablesAttribute[] LinkTables
        {
            get
            {
                return this._linkTables;
            }
            set
            {
                this._linkTables = value;
            }
        }
    }
}
