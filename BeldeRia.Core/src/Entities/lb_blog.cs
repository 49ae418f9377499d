/*
 * Maps a full post row and exposes the whole post through the data contract. To the summary fields
 * it inherits from lb_simpleblog it adds the body text, the edit details, a source label and link,
 * and a mails text column.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 文章实体类
    /// </summary>
    [Serializable]
    [DataContract(Name = "blog")]
	[Table("lb_blog", Info="文章表")]
    public class lb_blog : lb_simpleblog
	{	
		/// <summary>
		/// 正文
		/// </summary>
		[Column("content", DataType.Text, CanNull = false)]
        [DataMember]
        public string content { get; set; }
		
		/// <summary>
		/// 是否编辑过
		/// </summary>
		[Column("isedit", DataType.Bit, CanNull = false)]
        [DataMember]
        public bool isedit { get; set; }
		
		/// <summary>
		/// 编辑用户
		/// </summary>
		[Column("edituser", DataType.VarChar, Length = 100)]
        [DataMember]
        public string edituser { get; set; }
		
		/// <summary>
		/// 编辑时间
		/// </summary>
		[Column("edittime", DataType.DateTime, CanNull = false)]
        [DataMember]
        public DateTime edittime { get; set; }

        /// <summary>
        /// 来自
        /// </summary>
        [Column("come", DataType.VarChar, Length = 510)]
        [DataMember]
        public string come { get; set; }

        /// <summary>
        /// 来自的链接
        /// </summary>
        [Column("comeurl", DataType.VarChar, Length = 510)]
        [DataMember]
        public string comeurl { get; set; }

        /// <summary>
        /// 邮件
        /// </summary>
        [Column("mails", DataType.Text)]
        [DataMember]
        public string mails { get; set; }
		
		/// <summary>
		/// Besides its own columns the constructor resets the inherited ones. Counters start at
		/// zero and ids at -1, the post starts visible, unlocked and not pinned, and both post and
		/// edit time start at the local current time.
		/// </summary>
		public lb_blog()
		{
			Category = null; //分类的实体类
			categoryid = -1; //分类ID
			commentnum = 0; //评论数
			content = string.Empty; //正文
			edittime = DateTime.Now; //编辑时间
			edituser = string.Empty; //编辑用户
			hits = 0; //点击数
			id = -1; //自动编号
			intro = string.Empty; //文章简介
			isedit = false; //是否编辑过
			islock = false; //锁定
			isshow = true; //是否显示
			istop = false; //置顶
			posttime = DateTime.Now; //发布时间
			postuser = string.Empty; //发布用户
			tags = string.Empty; //TAG标签
			keywords = string.Empty; //关键字
			description = string.Empty; //描述
			url = string.Empty; //别名
			title = string.Empty; //文章标题
			tracknum = 0; //引用次数
            // A new post's source defaults to the fixed label "本站原创" with no link.
            come = "本站原创";
            comeurl = string.Empty;
			// tagmaps starts as an empty list, so code adding tag links never meets null.
			tagmaps = new List<lb_tagmap>(); //与TAGMAP的一对多链接字段
            mails = string.Empty;
		}
	}
}
