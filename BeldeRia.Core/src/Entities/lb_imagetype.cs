/*
 * Maps the lb_imagetype table that groups images; lb_image points at this type through typeid and
 * ImageType. name and path are CanNull = false, while intro may be null, and intro's Length of
 * 2000 is the longest in the class.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客图片类型数据
	/// </summary>
    [Serializable]
    [Table("lb_imagetype", Info = "博客图片类型数据")]
    public class lb_imagetype : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  图片类型名
		/// </summary>
        [Column("name", DataType.VarChar, Length = 510, CanNull = false)]
        public string name { get; set; }

		/// <summary>
		///  图片类型简介
		/// </summary>
        [Column("intro", DataType.VarChar, Length = 2000)]
        public string intro { get; set; }

		/// <summary>
		///  图片类型路径
		/// </summary>
        [Column("path", DataType.VarChar, Length = 510, CanNull = false)]
        public string path { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_imagetype()
        {
			// The key starts at -1 and every string starts empty, so no property is null after
			// construction.
			this.id=-1;
			this.intro=string.Empty;
			this.name=string.Empty;
			this.path=string.Empty;
        }
    }
}
