using System;
using BeldeRia.Entity;

namespace BeldeRia.Entity {

    /// <summary>
	///  标签字典数据
	/// </summary>
    [Serializable]
    [Table("lb_tagmap", Info = "标签字典数据")]
    public class lb_tagmap : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  博客标识
		/// </summary>
        [Column("blogid", DataType.Int32, Length = 4, CanNull = false)]
        public int blogid { get; set; }

		/// <summary>
		///  标签标识
		/// </summary>
        [Column("tagid", DataType.Int32, Length = 4, CanNull = false)]
        public int tagid { get; set; }

        #region 内联表
        /// <summary>
        /// 博客信息
        /// </summary>
        [LinkTable("lb_blog", SqlPrefix = "blog_")]
        public BeldeRia.Entity.lb_blog blog { get; set; }

        /// <summary>
        /// 标签信息
        /// </summary>
        [LinkTable("lb_tag", SqlPrefix = "tag_")]
        public BeldeRia.Entity.lb_tag tag { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_tagmap()
        {
        }
    }
}
