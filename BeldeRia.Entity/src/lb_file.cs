/*
 * Maps an uploaded file row in lb_file with name, path, type, hits, time and intro columns; all
 * but intro are CanNull=false.
 */
using System;
using BeldeRia.Entity.Utils;
namespace BeldeRia.Entity {
	/// <summary>
	/// BeldeRia.Entity:实体类lb_file。
	/// </summary>
	[Serializable]
	[Table("lb_file",Info="")]
	public class lb_file : BaseEntity {

		#region Model
		private int id_;
		[Column("id",DataType.Int32,Length=4,CanNull=false,AutoIncrement=true,PrimaryKey=true)]
		public int id { get{return id_;} set{id_=value;} }


		private string name_;
		[Column("name",DataType.VarChar,Length=510,CanNull=false)]
		public string name { get{return name_;} set{name_=value;} }


		private string path_;
		[Column("path",DataType.VarChar,Length=510,CanNull=false)]
		public string path { get{return path_;} set{path_=value;} }


		private string type_;
		[Column("type",DataType.VarChar,Length=100,CanNull=false)]
		public string type { get{return type_;} set{type_=value;} }


		private int hits_;
		/// <summary>
		/// hits starts at 0; this class only stores the count and never changes it itself.
		/// </summary>
		[Column("hits",DataType.Int32,Length=4,CanNull=false)]
		public int hits { get{return hits_;} set{hits_=value;} }


		private DateTime time_;
		[Column("time",DataType.DateTime,CanNull=false)]
		public DateTime time { get{return time_;} set{time_=value;} }


		private string intro_;
		[Column("intro",DataType.VarChar,Length=2000)]
		public string intro { get{return intro_;} set{intro_=value;} }

		#endregion

    	#region 构造函数
		public lb_file()
		{
			#region 设置初始值
			this.hits = 0;
			this.id = -1;
			this.intro = string.Empty;
			this.name = string.Empty;
			this.path = string.Empty;
			// time takes local DateTime.Now when the object is built, so a new record carries its
			// creation time until overwritten; strings start empty, not null.
			this.time = DateTime.Now;
			this.type = string.Empty;
			#endregion
		}
		#endregion
	}
}
