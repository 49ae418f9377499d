using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客配置数据
	/// </summary>
    [Serializable]
    [Table("lb_config", Info = "博客配置数据")]
    public class lb_config : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  博客标题
		/// </summary>
        [Column("title", DataType.VarChar, Length = 510, CanNull = false)]
        public string title { get; set; }

		/// <summary>
		///  博客简介
		/// </summary>
        [Column("intro", DataType.VarChar, Length = 1000)]
        public string intro { get; set; }

		/// <summary>
		///  博客地址
		/// </summary>
        [Column("url", DataType.VarChar, Length = 510)]
        public string url { get; set; }

		/// <summary>
		///  博客LOGO
		/// </summary>
        [Column("logo", DataType.VarChar, Length = 510)]
        public string logo { get; set; }

		/// <summary>
		///  站长名
		/// </summary>
        [Column("master", DataType.VarChar, Length = 100)]
        public string master { get; set; }

		/// <summary>
		///  站长邮箱
		/// </summary>
        [Column("mail", DataType.VarChar, Length = 100)]
        public string mail { get; set; }

		/// <summary>
		///  博客版权
		/// </summary>
        [Column("copyright", DataType.VarChar, Length = 2000)]
        public string copyright { get; set; }

		/// <summary>
		///  由德信息
		/// </summary>
        [Column("tcp", DataType.VarChar, Length = 100)]
        public string tcp { get; set; }

		/// <summary>
		///  文章每页数量
		/// </summary>
        [Column("blogpage", DataType.Int32, Length = 4, CanNull = false)]
        public int blogpage { get; set; }

		/// <summary>
		///  评论每页数量
		/// </summary>
        [Column("commentpage", DataType.Int32, Length = 4, CanNull = false)]
        public int commentpage { get; set; }

		/// <summary>
		///  禁止IP列表
		/// </summary>
        [Column("badip", DataType.VarChar, Length = 2000)]
        public string badip { get; set; }

		/// <summary>
		///  禁止用户列表
		/// </summary>
        [Column("baduser", DataType.VarChar, Length = 2000)]
        public string baduser { get; set; }

		/// <summary>
		///  敏感词语列表
		/// </summary>
        [Column("badchars", DataType.VarChar, Length = 2000)]
        public string badchars { get; set; }

		/// <summary>
		///  上次生成HTML时间
		/// </summary>
        [Column("buildtime", DataType.DateTime, CanNull = false)]
        public DateTime buildtime { get; set; }

		/// <summary>
		///  是否开启SMTP验证
		/// </summary>
        [Column("issmtp", DataType.Bit, CanNull = false)]
        public bool issmtp { get; set; }

		/// <summary>
		///  邮件发送人名称
		/// </summary>
        [Column("smtpsender", DataType.VarChar, Length = 255)]
        public string smtpsender { get; set; }

		/// <summary>
		///  SMTP服务器
		/// </summary>
        [Column("smtpserver", DataType.VarChar, Length = 100)]
        public string smtpserver { get; set; }

		/// <summary>
		///  SMTP用户名
		/// </summary>
        [Column("smtpuser", DataType.VarChar, Length = 100)]
        public string smtpuser { get; set; }

		/// <summary>
		///  SMTP密码
		/// </summary>
        [Column("smtppassword", DataType.VarChar, Length = 100)]
        public string smtppassword { get; set; }

		/// <summary>
		///  图片是否加水印
		/// </summary>
        [Column("iswater", DataType.Bit, CanNull = false)]
        public bool iswater { get; set; }

		/// <summary>
		///  图片水印类型
		/// </summary>
        [Column("watertype", DataType.Int16, Length = 1, CanNull = false)]
        public Int16 watertype { get; set; }

		/// <summary>
		///  图片水印字符
		/// </summary>
        [Column("waterstring", DataType.VarChar, Length = 510)]
        public string waterstring { get; set; }

		/// <summary>
		///  图片水印文字字体
		/// </summary>
        [Column("waterfont", DataType.VarChar, Length = 40)]
        public string waterfont { get; set; }

		/// <summary>
		///  图片水印文字字号
		/// </summary>
        [Column("watersize", DataType.Int32, Length = 4)]
        public int watersize { get; set; }

		/// <summary>
		///  图片水印图片
		/// </summary>
        [Column("waterimage", DataType.VarChar, Length = 510)]
        public string waterimage { get; set; }

		/// <summary>
		///  图片水印位置
		/// </summary>
        [Column("waterpos", DataType.VarChar, Length = 40, CanNull = false)]
        public string waterpos { get; set; }

		/// <summary>
		///  图片水印透明度
		/// </summary>
        [Column("wateralpha", DataType.Int32, Length = 4)]
        public int wateralpha { get; set; }

		/// <summary>
		///  是否允许上传文件
		/// </summary>
        [Column("isupload", DataType.Bit, CanNull = false)]
        public bool isupload { get; set; }

		/// <summary>
		///  允许上传的文件大小
		/// </summary>
        [Column("uploadsize", DataType.Int32, Length = 4, CanNull = false)]
        public int uploadsize { get; set; }

		/// <summary>
		///  允许上传的文件后缀名
		/// </summary>
        [Column("uploadfiles", DataType.VarChar, Length = 2000, CanNull = false)]
        public string uploadfiles { get; set; }

		/// <summary>
		///  上传文件存放路径
		/// </summary>
        [Column("uploadpath", DataType.VarChar, Length = 510, CanNull = false)]
        public string uploadpath { get; set; }

		/// <summary>
		///  是否允许切换皮肤
		/// </summary>
        [Column("ischange", DataType.Bit, CanNull = false)]
        public bool ischange { get; set; }

		/// <summary>
		///  博客皮肤名称
		/// </summary>
        [Column("skinname", DataType.VarChar, Length = 100, CanNull = false)]
        public string skinname { get; set; }

		/// <summary>
		///  博客皮肤目录
		/// </summary>
        [Column("skinpath", DataType.VarChar, Length = 510, CanNull = false)]
        public string skinpath { get; set; }

		/// <summary>
		///  博客皮肤URL
		/// </summary>
        [Column("skinurl", DataType.VarChar, Length = 510, CanNull = false)]
        public string skinurl { get; set; }

		/// <summary>
		///  默认皮肤作者
		/// </summary>
        [Column("skinauthor", DataType.VarChar, Length = 100, CanNull = false)]
        public string skinauthor { get; set; }

		/// <summary>
		///  发文间隔限制（单位：秒）
		/// </summary>
        [Column("posttime", DataType.Int32, Length = 4, CanNull = false)]
        public int posttime { get; set; }

		/// <summary>
		///  是否开启在线注册
		/// </summary>
        [Column("isreg", DataType.Bit, CanNull = false)]
        public bool isreg { get; set; }

		/// <summary>
		///  是否开启外部引用
		/// </summary>
        [Column("istrack", DataType.Bit, CanNull = false)]
        public bool istrack { get; set; }

		/// <summary>
		///  是否开启评论功能
		/// </summary>
        [Column("iscomment", DataType.Bit, CanNull = false)]
        public bool iscomment { get; set; }

		/// <summary>
		///  是否开启阅读全部
		/// </summary>
        [Column("isopen", DataType.Bit, CanNull = false)]
        public bool isopen { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_config()
        {
        }
    }
}
