using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 数据库实体类型
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// bool
        /// </summary>
        Bit,
        /// <summary>
        /// 短int，占4位。小于int4的自动认为int4。
        /// </summary>
        Int4,
        /// <summary>
        /// 短int，占8位。
        /// </summary>
        Int8,
        /// <summary>
        /// 短int，占16位。
        /// </summary>
        Int16,
        /// <summary>
        /// 整型，占32位。
        /// </summary>
        Int32,
        /// <summary>
        /// 整型，占64位。
        /// </summary>
        Int64,
        /// <summary>
        /// 无符号短整型，占4位。小于int4的自动认为int4。
        /// </summary>
        UnsignedInt4,
        /// <summary>
        /// 无符号短整型，占8位。
        /// </summary>
        UnsignedInt8,
        /// <summary>
        /// 无符号短整型，占16位。
        /// </summary>
        UnsignedInt16,
        /// <summary>
        /// 无符号整型，占32位。
        /// </summary>
        UnsignedInt32,
        /// <summary>
        /// 唯一标示符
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
        /// 长字符串
        /// </summary>
        Text,
        /// <summary>
        /// 影像
        /// </summary>
        Image,
        /// <summary>
        /// 流
        /// </summary>
        Binary,
        /// <summary>
        /// float
        /// </summary>
        Float,
        /// <summary>
        /// double。
        /// </summary>
        Double,
        /// <summary>
        /// 数值
        /// </summary>
        Decimal,
        /// <summary>
        /// 日期
        /// </summary>
        Date,
        /// <summary>
        /// 日期和时间
        /// </summary>
        DateTime,
    }
}
