/*
 * Maps the lb_log table, one row per logged action with its page, message, user, time and IP.
 * message is a Text column without a Length, so its ColumnAttribute keeps -1. Only message and
 * user may be null.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客日志数据
	/// </summary>
    [Serializable]
    [Table("lb_log", Info = "博客日志数据")]
    public class lb_log : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  操作页面
		/// </summary>
        [Column("page", DataType.VarChar, Length = 510, CanNull = false)]
        public string page { get; set; }

		/// <summary>
		///  日志信息
		/// </summary>
        [Column("message", DataType.Text)]
        public string message { get; set; }

		/// <summary>
		///  操作用户
		/// </summary>
        [Column("user", DataType.VarChar, Length = 100)]
        public string user { get; set; }

		/// <summary>
		///  操作时间
		/// </summary>
        [Column("time", DataType.DateTime, CanNull = false)]
        public DateTime time { get; set; }

		/// <summary>
		///  操作IP
		/// </summary>
        [Column("ip", DataType.VarChar, Length = 100, CanNull = false)]
        public string ip { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_log()
        {
			// The key starts at -1 and the strings start empty.
			this.id=-1;
			this.ip=string.Empty;
			this.message=string.Empty;
			this.page=string.Empty;
			// time is the local clock at construction, not the moment the row is written.
			this.time=DateTime.Now;
			this.user=string.Empty;
        }
    }
}
