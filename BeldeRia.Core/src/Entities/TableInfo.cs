using BeldeRia.Core.Reflection;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 表信息
    /// </summary>
    public class TableInfo
    {
        /// <summary>
        /// 表
        /// </summary>
        public TableAttribute Table { get; set; }

        /// <summary>
        /// 列信息
        /// </summary>
        public ColumnAttribute[] Columns { get; set; }

        /// <summary>
        /// 属性信息
        /// </summary>
        public FastPropertyInfo[] Properties { get; set; }

        /// <summary>
        /// 链接表
        /// </summary>
        public LinkTableAttribute[] LinkTable { get; set; }

        /// <summary>
        /// 链接表序列
        /// </summary>
        public LinkTablesAttribute[] LinkTables { get; set; }
    }
}
