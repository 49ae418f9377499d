/*
 * Lists the column data types a Column attribute may declare. Members take implicit values 0 to 20
 * in order, so Bit is 0 and reordering changes every later value.
 */
namespace BeldeRia.Entity
{
    using System;

    
    public enum DataType
    {
        Bit,
        Int4,
        Int8,
        Int16,
        Int32,
        Int64,
        UnsignedInt4,
        UnsignedInt8,
        UnsignedInt16,
        UnsignedInt32,
        GUID,
        Char,
        VarChar,
        Text,
        Image,
        Binary,
        Float,
        Double,
        Decimal,
        Date,
        DateTime
    }
}
