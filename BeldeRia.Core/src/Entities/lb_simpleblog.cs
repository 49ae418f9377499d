/*
 * Describes one row of the lb_blog table for the mapping attributes, and for data-contract
 * serialization under the contract name simpleblog. Every scalar property carries a Column
 * attribute that gives its column name, data type, length where one is set, and whether null is
 * allowed. id is additionally marked as the auto-increment primary key. postuser, title, intro,
 * posttime, the three counters and the three flags are declared non-null. The last two properties
 * are not plain columns: Category is tagged with the lb_category table, and tagmaps is tagged as a
 * link to lb_tagmap.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
	/// <summary>
	/// 简单bvlog类数据
	/// </summary>
	[Serializable]
	[DataContract(Name = "simpleblog")]
	[Table("lb_blog",Info= "")]
	public class lb_simpleblog : BaseEntity
	{
		/// <summary>
		/// 文章ID
		/// </summary>
		[DataMember]
		[Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
		public int id { get; set; }
		/// <summary>
		/// 分类ID
		/// </summary>
		[Column("categoryid", DataType.Int32, Length = 4, CanNull = false)]
		[DataMember]
		public int categoryid { get; set; }
		/// <summary>
		/// 发表用户
		/// </summary>
		[Column("postuser", DataType.VarChar, Length = 255, CanNull = false)]
		[DataMember]
		public string postuser { get; set; }
		/// <summary>
		/// 文章关键字
		/// </summary>
		[Column("keywords", DataType.VarChar, Length = 500)]
		[DataMember]
		public string keywords { get; set; }
		/// <summary>
		/// 文章描述
		/// </summary>
		[Column("description",DataType.VarChar,Length=1000)]
		[DataMember]
		public string description { get; set; }
		/// <summary>
		/// 文章Url，符合标准Url数据，http://***.com
		/// </summary>
		[Column("url",DataType.VarChar,Length=500)]
		[DataMember]
		public string url { get; set; }
		/// <summary>
		/// 是否是链接类型文章
		/// </summary>
		[Column("isurl",DataType.Bit)]
		[DataMember]
		public bool isurl { get; set; }
		/// <summary>
		/// 文章名称
		/// </summary>
		[DataMember]
		[Column("title",DataType.VarChar,Length=1000,CanNull=false)]
		public string title { get; set; }
		/// <summary>
		/// 文章简介(显示文章的简单信息)，html格式
		/// </summary>
		[DataMember]
		[Column("intro",DataType.Text,CanNull=false)]
		public string intro { get; set; }
		/// <summary>
		/// 发布时间
		/// </summary>
		[Column("posttime",DataType.DateTime,CanNull=false)]
		[DataMember]
		public DateTime posttime { get; set; }
		/// <summary>
		/// 文章阅读次数
		/// </summary>
		[Column("hits",DataType.Int32,Length=4,CanNull=false)]
		[DataMember]
		public int hits { get; set; }
		/// <summary>
		/// 评论数量
		/// </summary>
		[DataMember]
		[Column("commentnum",DataType.Int32,Length=4,CanNull=false)]
		public int commentnum { get; set; }
		/// <summary>
		/// 引用通告数量
		/// </summary>
		[Column("tracknum",DataType.Int32,Length=4,CanNull=false)]
		[DataMember]
		public int tracknum { get; set; }
		/// <summary>
		/// 文章标签列表，以逗号分割空格连接
		/// </summary>
		[DataMember]
		[Column("tags",DataType.VarChar,Length=2000)]
		public string tags { get; set; }
		/// <summary>
		/// 是否是置顶文章
		/// </summary>
		[Column("istop",DataType.Bit,CanNull=false)]
		[DataMember]
		public bool istop { get; set; }
		/// <summary>
		/// 是否显示
		/// </summary>
		[Column("isshow",DataType.Bit,CanNull=false)]
		[DataMember]
		public bool isshow { get; set; }
		/// <summary>
		/// 锁定文章文章，不能在评论删除评论
		/// </summary>
		[Column("islock",DataType.Bit,CanNull=false)]
		[DataMember]
		public bool islock { get; set; }
		
		

		/// <summary>
		/// 拓展：blog分类
		/// </summary>
		[Table("lb_category")]
		[DataMember]
		public lb_category Category { get; set; }
		
		/// <summary>
		/// Tag mappings for this post. LinkTables names the lb_tagmap table with the SQL prefix
		/// "tm_". Like Category, this property has no Column mapping of its own, and DataMember
		/// keeps it in the serialized contract.
		/// </summary>
		[DataMember]
		[LinkTables("lb_tagmap", SqlPrefix = "tm_")]
		public IList<lb_tagmap> tagmaps { get; set; }
	}
}
