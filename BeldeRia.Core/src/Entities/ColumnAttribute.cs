using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 数据列属性
    /// </summary>
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// 列名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public DataType Type { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Intro { get; set; }

        /// <summary>
        /// 能否为null
        /// </summary>
        public bool CanNull { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public object Default { get; set; }

        /// <summary>
        /// 主键
        /// </summary>
        public bool PrimaryKey { get; set; }

        /// <summary>
        /// 自动累计
        /// </summary>
        public bool AutoIncrement { get; set; }

        /// <summary>
        /// 构造特性
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">类型</param>
        public ColumnAttribute(string name, DataType type)
        {
            Name = name;
            Type = type;
            Length = -1;
            Intro = string.Empty;
            CanNull = true;
            Default = null;
            PrimaryKey = false;
            AutoIncrement = false;
        }
    }
}
