/*
 * Maps the lb_comment table of blog comments, linking each row to an article through blogid and to
 * a user through userid. content is a Text column with no Length, so its ColumnAttribute keeps
 * Length -1. title, mail and ip are nullable, and every other column is CanNull = false. The
 * constructor sets every property, so strings start empty and both ids start at -1.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客文章评论数据
	/// </summary>
    [Serializable]
    [Table("lb_comment", Info = "博客文章评论数据")]
    public class lb_comment : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  文章ID
		/// </summary>
        [Column("blogid", DataType.Int32, Length = 4, CanNull = false)]
        public int blogid { get; set; }

		/// <summary>
		///  留言主题
		/// </summary>
        [Column("title", DataType.VarChar, Length = 510)]
        public string title { get; set; }

		/// <summary>
		///  留言内容
		/// </summary>
        [Column("content", DataType.Text, CanNull = false)]
        public string content { get; set; }

		/// <summary>
		///  留言时间
		/// </summary>
        [Column("posttime", DataType.DateTime, CanNull = false)]
        public DateTime posttime { get; set; }

		/// <summary>
		///  昵称
		/// </summary>
        [Column("user", DataType.VarChar, Length = 100, CanNull = false)]
        public string user { get; set; }

		/// <summary>
		///  UID
		/// </summary>
        [Column("userid", DataType.Int32, Length = 4, CanNull = false)]
        public int userid { get; set; }

		/// <summary>
		///  E-mail
		/// </summary>
        [Column("mail", DataType.VarChar, Length = 510)]
        public string mail { get; set; }

		/// <summary>
		///  IP
		/// </summary>
        [Column("ip", DataType.VarChar, Length = 200)]
        public string ip { get; set; }

		/// <summary>
		///  是否发送邮件
		/// </summary>
        [Column("ismailnew", DataType.Bit, CanNull = false)]
        public bool ismailnew { get; set; }

		/// <summary>
		///  是否显示
		/// </summary>
        [Column("isshow", DataType.Bit, CanNull = false)]
        public bool isshow { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_comment()
        {
			// blogid and userid start at -1 until the caller assigns the article and the user.
			this.blogid=-1;
			this.userid=-1;
			this.content=string.Empty;
			this.id=-1;
			this.ip=string.Empty;
			this.ismailnew=false;
			this.mail=string.Empty;
			// posttime takes the local clock when the object is built, not when a row is saved, so
			// reassign it if the entity waits before being stored.
			this.posttime=DateTime.Now;
			this.title=string.Empty;
			this.user=string.Empty;
			// New comments start hidden, with isshow false.
			this.isshow=false;
        }
    }
}
