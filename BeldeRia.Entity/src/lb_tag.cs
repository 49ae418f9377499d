/*
 * Maps a tag row in lb_tag with name, intro, num and time columns, and keeps the lb_tagmap records
 * for the tag in a list marked LinkTables.
 */
using System;
using BeldeRia.Entity.Utils;
using BeldeRia.Entity;
namespace BeldeRia.Entity {
	/// <summary>
	/// BeldeRia.Entity:实体类lb_tag。
	/// </summary>
	[Serializable]
	[Table("lb_tag",Info="")]
	public class lb_tag : BaseEntity {

		#region Model
		private int id_;
		[Column("id",DataType.Int32,Length=4,CanNull=false,AutoIncrement=true,PrimaryKey=true)]
		public int id { get{return id_;} set{id_=value;} }


		private string name_;
		[Column("name",DataType.VarChar,Length=510,CanNull=false)]
		public string name { get{return name_;} set{name_=value;} }


		private string intro_;
		[Column("intro",DataType.VarChar,Length=2000)]
		public string intro { get{return intro_;} set{intro_=value;} }


		private int num_;
		[Column("num",DataType.Int32,Length=4,CanNull=false)]
		public int num { get{return num_;} set{num_=value;} }


		private DateTime time_;
		[Column("time",DataType.DateTime,CanNull=false)]
		public DateTime time { get{return time_;} set{time_=value;} }



		/// <summary>
		/// 格式:与tagmap表为1对n的关系
		/// </summary>
		private System.Collections.Generic.IList<lb_tagmap> tagmaps_;
		/// <summary>
		/// LinkTables names the table as tagmap, without the lb_ prefix that the Table and
		/// LinkTable names elsewhere use.
		/// </summary>
		[LinkTables("tagmap",SqlPrefix="tagmap_")]
		public System.Collections.Generic.IList<lb_tagmap> tagmaps { get{return tagmaps_;} set{tagmaps_=value;} }

		#endregion

    	#region 构造函数
		public lb_tag()
		{
			#region 设置初始值
			this.id = -1;
			this.intro = string.Empty;
			this.name = string.Empty;
			this.num = 0;
			// time takes the local clock when the object is built, and tagmaps starts as an empty
			// list rather than null, so callers can add to it directly.
			this.time = DateTime.Now;
			this.tagmaps = new System.Collections.Generic.List<lb_tagmap>();
			#endregion
		}
		#endregion
	}
}
