/*
 * Maps an lb_tagmap row that pairs one blogid with one tagid, and holds the matching lb_blog and
 * lb_tag records in properties marked LinkTable, each with its own SqlPrefix, blog_ or tag_.
 */
using System;
using BeldeRia.Entity.Utils;
using BeldeRia.Entity;
namespace BeldeRia.Entity {
	/// <summary>
	/// BeldeRia.Entity:实体类lb_tagmap。
	/// </summary>
	[Serializable]
	[Table("lb_tagmap",Info="")]
	public class lb_tagmap : BaseEntity {

		#region Model
		private int id_;
		[Column("id",DataType.Int32,Length=4,CanNull=false,AutoIncrement=true,PrimaryKey=true)]
		public int id { get{return id_;} set{id_=value;} }


		private int blogid_;
		[Column("blogid",DataType.Int32,Length=4,CanNull=false)]
		public int blogid { get{return blogid_;} set{blogid_=value;} }


		private int tagid_;
		[Column("tagid",DataType.Int32,Length=4,CanNull=false)]
		public int tagid { get{return tagid_;} set{tagid_=value;} }



		/// <summary>
		/// 格式:与blog表为1对1的关系
		/// </summary>
		private lb_blog blog_;
		[LinkTable("lb_blog",SqlPrefix="blog_")]
		public lb_blog blog { get{return blog_;} set{blog_=value;} }

		/// <summary>
		/// 格式:与lb_tag表为1对1的关系
		/// </summary>
		private lb_tag tag_;
		[LinkTable("lb_tag",SqlPrefix="tag_")]
		public lb_tag tag { get{return tag_;} set{tag_=value;} }

		#endregion

    	#region 构造函数
		/// <summary>
		/// Sets no defaults, unlike the other records: id, blogid and tagid start at 0 and both
		/// linked records at null.
		/// </summary>
		public lb_tagmap()
		{
		}
		#endregion
	}

}
