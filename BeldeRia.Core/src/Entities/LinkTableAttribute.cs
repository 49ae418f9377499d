using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 配置关键表
    /// </summary>
    public class LinkTableAttribute : Attribute
    {
        /// <summary>
        /// 表名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 设置SQL前缀
        /// </summary>
        public string SqlPrefix { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name">表名称</param>
        public LinkTableAttribute(string name)
        {
            this.Name = name;
            this.SqlPrefix = string.Empty;
        }
    }
}
