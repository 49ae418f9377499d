/*
 * Maps one row of the user table and exposes it to WCF through the data contract. The row refers
 * to its account through userid, separate from its own auto-numbered id. Its columns carry contact
 * data, the password question and answer, profile fields, and the registration and last login
 * stamps. The constructor fills every column, so a new object holds no null in the columns marked
 * CanNull = false.
 */
using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 用户实体类
    /// </summary>
    [Serializable]
    [Table("lb_userinfo", Info = "用户表")]
    [DataContract(Name = "userinfo")]
    public class lb_userinfo : BaseEntity
	{
		/// <summary>
		/// 自动编号
		/// </summary>
		[Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        [DataMember]
        public int id { get; set;}
				

		/// <summary>
		/// 用户ID
		/// </summary>
		[Column("userid", DataType.Int32, Length = 4, CanNull = false)]
        [DataMember]
        public int userid { get; set;}
				

		/// <summary>
		/// 邮箱
		/// </summary>
		[Column("mail", DataType.VarChar, Length = 100)]
        [DataMember]
        public string mail { get; set; }
		
		/// <summary>
		/// 密码问题
		/// </summary>
		[Column("question", DataType.VarChar, Length = 100)]
        [DataMember]
        public string question { get; set; }
		
		/// <summary>
		/// 密码答案
		/// </summary>
		[Column("answer", DataType.VarChar, Length = 100)]
        [DataMember]
        public string answer { get; set; }
		
		/// <summary>
		/// 用户昵称
		/// </summary>
		[Column("nickname", DataType.VarChar, Length = 40)]
        [DataMember]
        public string nickname { get; set; }
		
		/// <summary>
		/// 生日
		/// </summary>
		[Column("birthday", DataType.DateTime)]
        [DataMember]
        public DateTime birthday { get; set; }
		
		/// <summary>
		/// 性别
		/// </summary>
		[Column("sex", DataType.Int16, Length = 1)]
        [DataMember]
        public short sex { get; set; }
		
		/// <summary>
		/// 头像
		/// </summary>
		[Column("face", DataType.VarChar, Length = 510)]
        [DataMember]
        public string face { get; set; }
		
		/// <summary>
		/// 签名
		/// </summary>
		[Column("signature", DataType.VarChar, Length = 2000)]
        [DataMember]
        public string signature { get; set; }
		
		/// <summary>
		/// 注册时间
		/// </summary>
		[Column("regtime", DataType.DateTime, CanNull = false)]
        [DataMember]
        public DateTime regtime { get; set; }
		
		/// <summary>
		/// 注册IP
		/// </summary>
		[Column("regip", DataType.VarChar, Length = 100, CanNull = false)]
        [DataMember]
        public string regip { get; set; }
		
		/// <summary>
		/// 最后登录时间
		/// </summary>
		[Column("lastlogintime", DataType.DateTime, CanNull = false)]
        [DataMember]
        public DateTime lastlogintime { get; set; }
		
		/// <summary>
		/// 最后登录IP
		/// </summary>
		[Column("lastloginip", DataType.VarChar, Length = 100, CanNull = false)]
        [DataMember]
        public string lastloginip { get; set; }
		
		public lb_userinfo()
		{
				answer = string.Empty;//密码答案
				// DateTime is a value type and would otherwise be DateTime.MinValue. The three
				// time stamps are each read from the local clock here, so they can differ
				// slightly.
				birthday = DateTime.Now;//生日
				face = string.Empty;//头像
				id = -1;//自动编号
				lastloginip = string.Empty;//最后登录IP
				lastlogintime = DateTime.Now;//最后登录时间
				mail = string.Empty;//邮箱
				nickname = string.Empty;//用户昵称
				question = string.Empty;//密码问题
				// regip and lastloginip are non-null columns, so they start empty rather than
				// null.
				regip = string.Empty;//注册IP
				regtime = DateTime.Now;//注册时间
				// sex is a short stored in a one-length Int16 column and starts at 1.
				sex = 1;//性别
				signature = string.Empty;//签名
				// userid starts at -1, like id, until a caller sets the account the row belongs
				// to.
				userid = -1;//用户ID
		}
	}
}
