/*
 * Maps one archive row, keyed by year and month with a count in num. The row is stored through the
 * Table and Column attributes and exposed through the data contract.
 */
using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 存档实体类
    /// </summary>
    [Serializable]
    [DataContract(Name = "archive")]
    [Table("lb_archive", Info = "存档表")]
    public class lb_archive : BaseEntity
    {

        /// <summary>
        /// 自动编号
        /// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        [DataMember]
        public int id { get; set; }


        /// <summary>
        /// 年份
        /// </summary>
        [Column("year", DataType.Int32, Length = 4, CanNull = false)]
        [DataMember]
        public int year { get; set; }
        

        /// <summary>
        /// 月份
        /// </summary>
        [Column("month", DataType.Int32, Length = 4, CanNull = false)]
        [DataMember]
        public int month { get; set; }
        

        /// <summary>
        /// 数量
        /// </summary>
        [Column("num", DataType.Int32, Length = 4, CanNull = false)]
        [DataMember]
        public int num { get; set; }
        
        /// <summary>
        /// year and month start at 0 and must be set by the caller, while num starts at 1, so a
        /// freshly built entry already counts one item.
        /// </summary>
        public lb_archive()
        {
            id = -1;
            year = 0;
            month = 0;
            num = 1;
        }
    }
}
