/*
 * Maps a user row in lb_user with key, type id, name, password and post count columns, and holds
 * the linked userinfo and usertype records in properties marked with Table instead of Column.
 */
using System;
using BeldeRia.Entity.Utils;
namespace BeldeRia.Entity {
	/// <summary>
	/// BeldeRia.Entity:实体类lb_user。
	/// </summary>
	[Serializable]
	[Table("lb_user",Info="")]
	public class lb_user : BaseEntity {

		#region Model
		private int id_;
		/// <summary>
		/// Auto-incremented primary key; the constructor starts it at -1 rather than 0.
		/// </summary>
		[Column("id",DataType.Int32,Length=4,CanNull=false,AutoIncrement=true,PrimaryKey=true)]
		public int id { get{return id_;} set{id_=value;} }


		private int typeid_;
		[Column("typeid",DataType.Int32,Length=4,CanNull=false)]
		public int typeid { get{return typeid_;} set{typeid_=value;} }


		private string name_;
		[Column("name",DataType.VarChar,Length=100,CanNull=false)]
		public string name { get{return name_;} set{name_=value;} }


		private string password_;
		[Column("password",DataType.VarChar,Length=200,CanNull=false)]
		public string password { get{return password_;} set{password_=value;} }



		/// <summary>
		/// 格式:与userinfo表为1对1的关系
		/// </summary>
		private lb_userinfo userinfo_;
		/// <summary>
		/// Marked with a Table attribute and no Column attribute, so it is not one of this row's
		/// own columns; null until assigned.
		/// </summary>
		[Table("lb_userinfo")]
		public lb_userinfo userinfo { get{return userinfo_;} set{userinfo_=value;} }

		/// <summary>
		/// 格式:与lb_usertype表为1对1的关系
		/// </summary>
		private lb_usertype usertype_;
		[Table("lb_usertype")]
		public lb_usertype usertype { get{return usertype_;} set{usertype_=value;} }


		private int postnum_;
		[Column("postnum",DataType.Int32,Length=4,CanNull=false)]
		public int postnum { get{return postnum_;} set{postnum_=value;} }

		#endregion

    	#region 构造函数
		public lb_user()
		{
			#region 设置初始值
			// name and password start as empty strings, not null, which fits their CanNull=false
			// columns; both linked records start null.
			this.id = -1;
			this.name = string.Empty;
			this.password = string.Empty;
			this.typeid = -1;
			this.userinfo = null;
			this.usertype = null;
			this.postnum = 0;
			#endregion
		}
		#endregion
	}
}
