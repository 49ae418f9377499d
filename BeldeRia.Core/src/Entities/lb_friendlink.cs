/*
 * Maps the lb_friendlink table of friend links. Apart from the key, no column sets CanNull =
 * false, so all of them stay nullable under the ColumnAttribute default, including the int order
 * and the three Bit flags. The constructor gives the strings empty values and the flags false.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  友情链接数据
	/// </summary>
    [Serializable]
    [Table("lb_friendlink", Info = "友情链接数据")]
    public class lb_friendlink : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  友链名称
		/// </summary>
        [Column("name", DataType.VarChar, Length = 255)]
        public string name { get; set; }

		/// <summary>
		///  友链描述
		/// </summary>
        [Column("intro", DataType.VarChar, Length = 1000)]
        public string intro { get; set; }

		/// <summary>
		///  链接地址
		/// </summary>
        [Column("url", DataType.VarChar, Length = 255)]
        public string url { get; set; }

		/// <summary>
		///  排序
		/// </summary>
        [Column("order", DataType.Int32, Length = 4)]
        public int order { get; set; }

        /// <summary>
        /// Link image path of up to 255 characters; isimg records whether the link has an image.
        /// </summary>
        [Column("image", DataType.VarChar, Length = 255)]
        public string image { get; set; }

		/// <summary>
		///  是否包含图片
		/// </summary>
        [Column("isimg", DataType.Bit)]
        public bool isimg { get; set; }

		/// <summary>
		///  是否正常显示
		/// </summary>
        [Column("isshow", DataType.Bit)]
        public bool isshow { get; set; }

		/// <summary>
		///  是否首页显示
		/// </summary>
        [Column("isindex", DataType.Bit)]
        public bool isindex { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_friendlink()
        {
			this.id=-1;
			this.name=string.Empty;
			this.intro=string.Empty;
			this.url=string.Empty;
			// The sort value starts at 1000 rather than 0, as in lb_category.
			this.order=1000;
			this.image=string.Empty;
			this.isimg=false;
			// New links are neither shown nor placed on the index page until these flags are set.
			this.isshow=false;
			this.isindex=false;
        }
    }
}
