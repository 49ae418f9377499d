/*
 * Maps the lb_image table of blog images. typeid holds the image type key as a column. ImageType
 * carries a Table attribute instead of a Column attribute, so it names the lb_imagetype table
 * rather than a column of lb_image.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客图片数据
	/// </summary>
    [Serializable]
    [Table("lb_image", Info = "博客图片数据")]
    public class lb_image : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  图片类型标识
		/// </summary>
        [Column("typeid", DataType.Int32, Length = 4, CanNull = false)]
        public int typeid { get; set; }

		/// <summary>
		///  图片名
		/// </summary>
        [Column("name", DataType.VarChar, Length = 100)]
        public string name { get; set; }

		/// <summary>
		///  图片CODE
		/// </summary>
        [Column("code", DataType.VarChar, Length = 100, CanNull = false)]
        public string code { get; set; }

		/// <summary>
		///  图片文件
		/// </summary>
        [Column("file", DataType.VarChar, Length = 510, CanNull = false)]
        public string file { get; set; }

        /// <summary>
        /// 图片类型
        /// </summary>
        [Table("lb_imagetype")]
        public BeldeRia.Core.Entities.lb_imagetype ImageType { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_image()
        {
			this.code=string.Empty;
			this.file=string.Empty;
			this.id=-1;
            // ImageType starts null, and this constructor never loads the linked type, so check it
            // before use.
            this.ImageType = null;
			this.name=string.Empty;
			// typeid starts at -1, like the key, until a type is assigned.
			this.typeid=-1;
        }
    }
}
