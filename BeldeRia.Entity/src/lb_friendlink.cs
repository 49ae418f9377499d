/*
 * Maps a friend link row in lb_friendlink with name, intro, url, image and order columns and three
 * bit flags: isimg, isshow and isindex.
 */
using System;
using BeldeRia.Entity.Utils;
using BeldeRia.Entity;
namespace BeldeRia.Entity {
	/// <summary>
	/// BeldeRia.Entity:实体类lb_friendlink。
	/// </summary>
	[Serializable]
	[Table("lb_friendlink",Info="")]
	public class lb_friendlink : BaseEntity {

		#region Model
		private int id_;
		[Column("id",DataType.Int32,Length=4,CanNull=false,AutoIncrement=true,PrimaryKey=true)]
		public int id { get{return id_;} set{id_=value;} }


		private string name_;
		/// <summary>
		/// Only id has CanNull=false; every other column in this record, including the flags, is
		/// mapped without it.
		/// </summary>
		[Column("name",DataType.VarChar,Length=255)]
		public string name { get{return name_;} set{name_=value;} }


		private string intro_;
		[Column("intro",DataType.VarChar,Length=1000)]
		public string intro { get{return intro_;} set{intro_=value;} }


		private string url_;
		[Column("url",DataType.VarChar,Length=255)]
		public string url { get{return url_;} set{url_=value;} }


		private int order_;
		/// <summary>
		/// order is also an SQL keyword, so any statement written with this column name needs it
		/// quoted.
		/// </summary>
		[Column("order",DataType.Int32,Length=4)]
		public int order { get{return order_;} set{order_=value;} }


		private string image_;
		[Column("image",DataType.VarChar,Length=255)]
		public string image { get{return image_;} set{image_=value;} }


		private bool isimg_;
		[Column("isimg",DataType.Bit)]
		public bool isimg { get{return isimg_;} set{isimg_=value;} }


		private bool isshow_;
		[Column("isshow",DataType.Bit)]
		public bool isshow { get{return isshow_;} set{isshow_=value;} }


		private bool isindex_;
		[Column("isindex",DataType.Bit)]
		public bool isindex { get{return isindex_;} set{isindex_=value;} }

		#endregion

    	#region 构造函数
		public lb_friendlink()
		{
			#region 设置初始值
			// Strings start empty rather than null, all three flags false, and order at 1000
			// rather than 0.
			this.id = -1;
			this.name = string.Empty;
			this.intro = string.Empty;
			this.url = string.Empty;
			this.order = 1000;
			this.image = string.Empty;
			this.isimg = false;
			this.isshow = false;
			this.isindex = false;
			#endregion
		}
		#endregion
	}
}
