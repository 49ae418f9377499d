/*
 * Maps the lb_tag table of tags, each with a name, intro, usage count and time. It also adds
 * tagmaps, a list property that carries a LinkTables attribute with the prefix tagmap_ instead of
 * a Column attribute. That is the kind of entry TableInfo keeps in its LinkTables array.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities
{

    /// <summary>
	///  标签数据
	/// </summary>
    [Serializable]
    [Table("lb_tag", Info = "标签数据")]
    public class lb_tag : BaseEntity
    {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  标签名
		/// </summary>
        [Column("name", DataType.VarChar, Length = 510, CanNull = false)]
        public string name { get; set; }

		/// <summary>
		///  标签简介
		/// </summary>
        [Column("intro", DataType.VarChar, Length = 2000)]
        public string intro { get; set; }

		/// <summary>
		///  标签数量
		/// </summary>
        [Column("num", DataType.Int32, Length = 4, CanNull = false)]
        public int num { get; set; }

		/// <summary>
		///  标签时间
		/// </summary>
        [Column("time", DataType.DateTime, CanNull = false)]
        public DateTime time { get; set; }

        /// <summary>
        /// 标签映射集合
        /// </summary>
        [LinkTables("tagmap", SqlPrefix = "tagmap_")]
        public IList<BeldeRia.Core.Entities.lb_tagmap> tagmaps { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_tag()
        {
			this.id=-1;
			this.intro=string.Empty;
			this.name=string.Empty;
			this.num=0;
			// time is the local clock when the tag object is built.
			this.time=DateTime.Now;
            // tagmaps starts as an empty list, not null, so callers can add to it or iterate it
            // without a null check.
            this.tagmaps = new List<lb_tagmap>();
        }
    }
}
