using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 位
        /// </summary>
        Bit,
        /// <summary>
        /// 4字节整数
        /// </summary>
        Int4,
        /// <summary>
        /// 8字节整数
        /// </summary>
        Int8,
        /// <summary>
        /// 16字节整数
        /// </summary>
        Int16,
        /// <summary>
        /// 32位整数
        /// </summary>
        Int32,
        /// <summary>
        /// 64位整数
        /// </summary>
        Int64,
        /// <summary>
        /// 无符号4字节整数
        /// </summary>
        UnsignedInt4,
        /// <summary>
        /// 无符号8字节整数
        /// </summary>
        UnsignedInt8,
        /// <summary>
        /// 无符号16字节整数
        /// </summary>
        UnsignedInt16,
        /// <summary>
        /// 无符号32字节整数
        /// </summary>
        UnsignedInt32,
        /// <summary>
        /// 全球唯一标识符
        /// </summary>
        GUID,
        /// <summary>
        /// 字符
        /// </summary>
        Char,
        /// <summary>
        /// 字符串
        /// </summary>
        VarChar,
        /// <summary>
        /// 文本
        /// </summary>
        Text,
        /// <summary>
        /// 图像
        /// </summary>
        Image,
        /// <summary>
        /// 二进制序列
        /// </summary>
        Binary,
        /// <summary>
        /// 单精度浮点数
        /// </summary>
        Float,
        /// <summary>
        /// 双精度浮点数
        /// </summary>
        Double,
        /// <summary>
        /// 十进制
        /// </summary>
        Decimal,
        /// <summary>
        /// 日期
        /// </summary>
        Date,
        /// <summary>
        /// 时间日期
        /// </summary>
        DateTime
    }
}
