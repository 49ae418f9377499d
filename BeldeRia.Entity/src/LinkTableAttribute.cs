/*
 * Mark properties that hold linked records: the table name is fixed at construction, and SqlPrefix
 * is optional and empty by default.
 */
using System;


namespace BeldeRia.Entity
{
    /// <summary>
    /// 指定类型为链接表的列
    /// </summary>
    public class LinkTableAttribute:Attribute
    {
        public string Name { get; private set; }
        public string SqlPrefix { get; set; }

        public LinkTableAttribute(string name)
        {
            this.Name = name;
            this.SqlPrefix = string.Empty;
        }
    }
    /// <summary>
    /// 指定类型为链接的数据表
    /// </summary>
    public sealed class LinkTablesAttribute : LinkTableAttribute
    {
        /// <summary>
        /// Adds nothing to its base, so only its type tells it apart; lookups for
        /// LinkTableAttribute also find it.
        /// </summary>
        public LinkTablesAttribute(string name)
            : base(name)
        {
        }
    }
}
