/*
 * Maps the lb_blog table through two classes. lb_simpleblog holds the listing columns, the
 * Category entity named by a Table attribute, and tagmaps, which carries a LinkTables attribute
 * with the prefix tm_. lb_blog inherits all of that and adds content, edit data, source fields and
 * mails. Both classes carry Table("lb_blog"), so they describe the same table, and lb_simpleblog
 * leaves the larger columns out. lb_simpleblog declares no constructor, so when created on its own
 * its strings and list start null. Only lb_blog's constructor sets defaults, and it covers the
 * inherited properties too.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Entity {

    /// <summary>
	///  博客数据
	/// </summary>
    [Serializable]
    [Table("lb_blog", Info = "博客数据")]
    public class lb_simpleblog : BaseEntity {

        /// <summary>
        /// 主键
        /// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

        /// <summary>
        /// 文章类型
        /// </summary>
        [Table("lb_category")]
        public BeldeRia.Entity.lb_category Category { get; set; }

        /// <summary>
        /// 类型ID
        /// </summary>
        [Column("categoryid", DataType.Int32, Length = 4, CanNull = false)]
        public int categoryid { get; set; }

		/// <summary>
		///  发表用户
		/// </summary>
        [Column("postuser", DataType.VarChar, Length = 255, CanNull = false)]
        public string postuser { get; set; }

		/// <summary>
		///  文章标题
		/// </summary>
        [Column("title", DataType.VarChar, Length = 1000, CanNull = false)]
        public string title { get; set; }

		/// <summary>
		///  文章简介
		/// </summary>
        [Column("intro", DataType.Text, CanNull = false)]
        public string intro { get; set; }

		/// <summary>
		///  文章时间
		/// </summary>
        [Column("posttime", DataType.DateTime, CanNull = false)]
        public DateTime posttime { get; set; }

		/// <summary>
		///  点击数
		/// </summary>
        [Column("hits", DataType.Int32, Length = 4, CanNull = false)]
        public int hits { get; set; }

		/// <summary>
		///  评论数
		/// </summary>
        [Column("commentnum", DataType.Int32, CanNull = false, Length = 4)]
        public int commentnum { get; set; }

		/// <summary>
		///  引用数
		/// </summary>
        [Column("tracknum", DataType.Int32, Length = 4, CanNull = false)]
        public int tracknum { get; set; }

		/// <summary>
		///  标签
		/// </summary>
        [Column("tags", DataType.VarChar, Length = 2000)]
        public string tags { get; set; }

		/// <summary>
		///  是否置顶
		/// </summary>
        [Column("istop", DataType.Bit, CanNull = false)]
        public bool istop { get; set; }

		/// <summary>
		///  是否显示
		/// </summary>
        [Column("isshow", DataType.Bit, CanNull = false)]
        public bool isshow { get; set; }

		/// <summary>
		///  是否锁定
		/// </summary>
        [Column("islock", DataType.Bit, CanNull = false)]
        public bool islock { get; set; }

        #region 内嵌实体

        /// <summary>
        /// 标签映射
        /// </summary>
        [LinkTables("lb_tagmap", SqlPrefix = "tm_")]
        public IList<BeldeRia.Entity.lb_tagmap> tagmaps { get; set; }

        #endregion

    }

    #region 原始博客实体

    /// <summary>
    ///  博客数据
    /// </summary>
    [Serializable]
    [Table("lb_blog", Info = "博客数据")]
    public class lb_blog : lb_simpleblog
    {
        /// <summary>
        /// 文章内容
        /// </summary>
        [Column("content", DataType.Text, CanNull = false)]
        public string content { get; set; }

        /// <summary>
        /// 博客编辑
        /// </summary>
        [Column("isedit", DataType.Bit, CanNull = false)]
        public bool isedit { get; set; }

        /// <summary>
        /// 编辑用户
        /// </summary>
        [Column("edituser", DataType.VarChar, Length = 100)]
        public string edituser { get; set; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        [Column("edittime", DataType.DateTime, CanNull = false)]
        public DateTime edittime { get; set; }

        /// <summary>
        /// 出处
        /// </summary>
        [Column("come", DataType.VarChar, Length = 510)]
        public string come { get; set; }

        /// <summary>
        /// 出处连接
        /// </summary>
        [Column("comeurl", DataType.VarChar, Length = 510)]
        public string comeurl { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_blog()
        {
            // Category starts null and categoryid starts at -1 until an article type is assigned.
            this.Category = null;
            this.categoryid = -1;
            this.commentnum = 0;
            this.content = string.Empty;
            // edittime and posttime both take the local clock at construction. edittime is filled
            // even though isedit starts false, and the edittime column is CanNull = false.
            this.edittime = DateTime.Now;
            this.edituser = string.Empty;
            this.hits = 0;
            // The key starts at -1, as in the other entities.
            this.id = -1;
            this.intro = string.Empty;
            this.isedit = false;
            this.islock = false;
            // Unlike comments and links, a new article starts visible.
            this.isshow = true;
            this.istop = false;
            this.posttime = DateTime.Now;
            this.postuser = string.Empty;
            this.tags = string.Empty;
            this.title = string.Empty;
            this.tracknum = 0;
            // come defaults to a fixed label text, and comeurl starts empty.
            this.come = "本站原创";
            this.comeurl = string.Empty;
            // tagmaps is an empty list rather than null, so link rows can be added without a null
            // check.
            this.tagmaps = new List<lb_tagmap>();
            // mails, the Text column declared below the constructor, starts empty.
            this.mails = string.Empty;
        }

        /// <summary>
        /// 邮件列表
        /// </summary>
        [Column("mails", DataType.Text)]
        public string mails { get; set; }
    }
    #endregion
}
