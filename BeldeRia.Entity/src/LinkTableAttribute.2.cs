using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 内联链接表特性
    /// </summary>
    public class LinkTableAttribute : Attribute
    {
        /// <summary>
        /// 链接的表名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Sql 前缀
        /// </summary>
        public string SqlPrefix { get; set; }

        /// <summary>
        /// 链接表特性
        /// </summary>
        /// <param name="name">链接的表名称</param>
        public LinkTableAttribute(string name)
        {
            Name = name;
            SqlPrefix = string.Empty;
        }
    }

    /// <summary>
    /// 内联链接表序列特性
    /// </summary>
    public sealed class LinkTablesAttribute : LinkTableAttribute
    {
        /// <summary>
        /// 链接的表名称
        /// </summary>
        /// <param name="name">链接的表名称</param>
        public LinkTablesAttribute(string name)
            : base(name)
        { }
    }
}
