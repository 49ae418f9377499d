using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 数据表属性
    /// </summary>
    public class TableAttribute : Attribute
    {
        /// <summary>
        /// 表名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 表简介
        /// </summary>
        public string Info { get; set; }

        /// <summary>
        /// 内部链接，内部链接则内部进行排序，确保索引与属性一致
        /// </summary>
        public bool IsInternal { get; set; }

        /// <summary>
        /// 构造表属性
        /// </summary>
        /// <param name="name">表名称</param>
        public TableAttribute(string name)
        {
            Name = name;
            Info = string.Empty;
            IsInternal = false;
        }
    }
}
