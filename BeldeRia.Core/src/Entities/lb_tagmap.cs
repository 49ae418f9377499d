using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// TAG映射实体类
    /// </summary>
    [Serializable]
    [DataContract(Name = "tagmap")]
	[Table("lb_tagmap", Info="TAG映射表")]
	public class lb_tagmap : BaseEntity
	{

		/// <summary>
		/// 自动编号
		/// </summary>
		[Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        [DataMember]
        public int id { get; set;}


        /// <summary>
        /// 文章ID
        /// </summary>
        [Column("blogid", DataType.Int32, Length = 4, CanNull = false)]
        [DataMember]
        public int blogid { get; set; }

        /// <summary>
        /// TAGID
        /// </summary>
        [Column("tagid", DataType.Int32, Length = 4, CanNull = false)]
        [DataMember]
        public int tagid { get; set; }

        /// <summary>
        /// 对应的blog的实体类
        /// </summary>
        [LinkTable("lb_blog", SqlPrefix = "blog_")]
        [DataMember]
        public lb_blog blog { get; set; }

        /// <summary>
        /// 对应的tag的实体类
        /// </summary>
        [LinkTable("lb_tag", SqlPrefix = "tag_")]
        [DataMember]
        public lb_tag tag { get; set; }
		
	}
}
