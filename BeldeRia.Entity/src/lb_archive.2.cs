/*
 * Maps the lb_archive table, one row per year and month with a count of archived items. All four
 * columns are Int32 columns of length 4 with CanNull = false.
 */
using System;
using BeldeRia.Entity;

namespace BeldeRia.Entity {

    /// <summary>
	///  博客归档数据
	/// </summary>
    [Serializable]
    [Table("lb_archive", Info = "博客归档数据")]
    public class lb_archive : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  归档年
		/// </summary>
        [Column("year", DataType.Int32, Length = 4, CanNull = false)]
        public int year { get; set; }

		/// <summary>
		///  归档月
		/// </summary>
        [Column("month", DataType.Int32, Length = 4, CanNull = false)]
        public int month { get; set; }

		/// <summary>
		///  归档条数
		/// </summary>
        [Column("num", DataType.Int32, Length = 4, CanNull = false)]
        public int num { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_archive()
        {
			this.id=-1;
			this.year=0;
			this.month=0;
			// A new archive starts with year and month 0 and num 1, so the first item is already
			// counted.
			this.num=1;
        }
    }
}
