using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客数据
	/// </summary>
    [Serializable]
    [Table("lb_state", Info = "博客数据")]
    public class lb_state : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  文章数
		/// </summary>
        [Column("blognum", DataType.Int32, Length = 4, CanNull = false)]
        public int blognum { get; set; }

		/// <summary>
		///  评论数
		/// </summary>
        [Column("commentnum", DataType.Int32, Length = 4, CanNull = false)]
        public int commentnum { get; set; }

		/// <summary>
		///  引用数
		/// </summary>
        [Column("tracknum", DataType.Int32, Length = 4, CanNull = false)]
        public int tracknum { get; set; }

		/// <summary>
		///  用户数
		/// </summary>
        [Column("usernum", DataType.Int32, Length = 4, CanNull = false)]
        public int usernum { get; set; }

		/// <summary>
		///  标签数
		/// </summary>
        [Column("tagnum", DataType.Int32, Length = 4, CanNull = false)]
        public int tagnum { get; set; }

		/// <summary>
		///  点击数
		/// </summary>
        [Column("hits", DataType.Int32, Length = 4, CanNull = false)]
        public int hits { get; set; }

		/// <summary>
		///  在线数
		/// </summary>
        [Column("online", DataType.Int32, Length = 4, CanNull = false)]
        public int online { get; set; }

    }
}
