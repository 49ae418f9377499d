/*
 * Maps the lb_category table of blog article categories. Each public property carries a Column
 * attribute with the column name, DataType, length, nullability and key flags, the same
 * ColumnAttribute metadata that TableInfo holds in its Columns array. A column given no Length
 * keeps the attribute's default of -1, and any column without CanNull = false stays nullable. So
 * isurl has Length -1, and url, image and info are marked nullable. The constructor fills every
 * property, so a new category never carries null strings.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客文章类型数据
	/// </summary>
    [Serializable]
    [Table("lb_category", Info = "博客文章类型数据")]
    public class lb_category : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  类型名称
		/// </summary>
        [Column("name", DataType.VarChar, Length = 510, CanNull = false)]
        public string name { get; set; }

		/// <summary>
		///  类型简介
		/// </summary>
        [Column("info", DataType.VarChar, Length = 1000)]
        public string info { get; set; }

		/// <summary>
		///  类型排序
		/// </summary>
        [Column("order", DataType.Int32, Length = 4, CanNull = false)]
        public int order { get; set; }

		/// <summary>
		///  是否跳转类型
		/// </summary>
        [Column("isurl", DataType.Bit, CanNull = false)]
        public bool isurl { get; set; }

		/// <summary>
		///  跳转URL
		/// </summary>
        [Column("url", DataType.VarChar, Length = 510)]
        public string url { get; set; }

		/// <summary>
		///  类型图片
		/// </summary>
        [Column("image", DataType.VarChar, Length = 510)]
        public string image { get; set; }

		/// <summary>
		///  是否允许查看
		/// </summary>
        [Column("view", DataType.Int16, Length = 1, CanNull = false)]
        public Int16 view { get; set; }

		/// <summary>
		///  文章数
		/// </summary>
        [Column("num", DataType.Int32, Length = 4, CanNull = false)]
        public int num { get; set; }

		/// <summary>
		///  是否使用自定义地址
		/// </summary>
        [Column("isshowurl", DataType.Bit, CanNull = false)]
        public bool isshowurl { get; set; }

		/// <summary>
		///  自定义地址
		/// </summary>
        [Column("showurl", DataType.VarChar, Length = 500, CanNull = false)]
        public string showurl { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_category()
        {
			// The key starts at -1 instead of the int default 0, even though the column is marked
			// AutoIncrement and PrimaryKey.
			this.id=-1;
			this.image=string.Empty;
			this.info=string.Empty;
			this.isurl=false;
			this.isshowurl=false;
			this.name=string.Empty;
			this.num=0;
			// New categories get a sort value of 1000 rather than 0.
			this.order=1000;
			// showurl is CanNull = false, so it starts as an empty string, not null.
			this.showurl=string.Empty;
			this.url=string.Empty;
			this.view=0;
        }
    }
}
