/*
 * Maps an image row in lb_image with type id, name, code and file columns, and holds the
 * lb_imagetype record in a property marked Table.
 */
using System;
using BeldeRia.Entity.Utils;
using BeldeRia.Entity;
namespace BeldeRia.Entity {
	/// <summary>
	/// BeldeRia.Entity:实体类lb_image。
	/// </summary>
	[Serializable]
	[Table("lb_image",Info="")]
	public class lb_image : BaseEntity {

		#region Model
		private int id_;
		[Column("id",DataType.Int32,Length=4,CanNull=false,AutoIncrement=true,PrimaryKey=true)]
		public int id { get{return id_;} set{id_=value;} }


		private int typeid_;
		[Column("typeid",DataType.Int32,Length=4,CanNull=false)]
		public int typeid { get{return typeid_;} set{typeid_=value;} }


		private string name_;
		[Column("name",DataType.VarChar,Length=100)]
		public string name { get{return name_;} set{name_=value;} }


		private string code_;
		[Column("code",DataType.VarChar,Length=100,CanNull=false)]
		public string code { get{return code_;} set{code_=value;} }


		private string file_;
		[Column("file",DataType.VarChar,Length=510,CanNull=false)]
		public string file { get{return file_;} set{file_=value;} }


		private lb_imagetype imagetype_;
		/// <summary>
		/// Named ImageType, while the field and every other property here are lower case, so
		/// lookups by property name must use this casing.
		/// </summary>
		[Table("lb_imagetype")]
		public lb_imagetype ImageType { get{return imagetype_;} set{imagetype_=value;} }

		#endregion

    	#region 构造函数
		public lb_image()
		{
			#region 设置初始值
			// Only name among the strings lacks CanNull=false; all start empty, id and typeid at
			// -1 and ImageType null.
			this.code = string.Empty;
			this.file = string.Empty;
			this.id = -1;
			this.ImageType = null;
			this.name = string.Empty;
			this.typeid = -1;
			#endregion
		}
		#endregion
	}
}
