using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 留言实体
    /// </summary>
    [Serializable]
    [Table("lb_guestbook")]
    [DataContract(Name="guest")]
    public class lb_guestbook : BaseEntity
    {
        /// <summary>
        /// 实体列key
        /// </summary>
        [Column("id",
            DataType.Int32,
            PrimaryKey = true,
            AutoIncrement = true)]
        [DataMember]
        public int id { get; set; }

        /// <summary>
        /// 实体列 父Id
        /// </summary>
        [Column("parentid",
        DataType.Int32)]
        [DataMember]
        public int parentid { get; set; }

        /// <summary>
        /// 实体列 是否置顶
        /// </summary>
        [Column("istop",
        DataType.Bit)]
        [DataMember]
        public bool istop { get; set; }

        /// <summary>
        /// 实体列 消息标题
        /// </summary>
        [Column("title",
            DataType.VarChar,
            Length = 255)]
        [DataMember]
        public string title { get; set; }

        /// <summary>
        /// 实体列 消息内容
        /// </summary>
        [Column("content",
            DataType.Text)]
        [DataMember]
        public string content { get; set; }

        /// <summary>
        /// 实体列 发送用户
        /// </summary>
        [Column("postuser",
            DataType.Text)]
        [DataMember]
        public string postuser { get; set; }

        /// <summary>
        /// 实体列 发送时间
        /// </summary>
        [Column("posttime",
            DataType.DateTime)]
        [DataMember]
        public DateTime posttime { get; set; }

        /// <summary>
        /// 实体列 发送IP地址
        /// </summary>
        [Column("postip",
            DataType.VarChar,
            Length = 128)]
        [DataMember]
        public string postip { get; set; }

        /// <summary>
        /// 实体列 发送用户的邮箱
        /// </summary>
        [Column("postmail",
        DataType.VarChar,
        Length = 255)]
        [DataMember]
        public string postmail { get; set; }

        /// <summary>
        /// 实体列 发送用户的URL
        /// </summary>
        [Column("posturl",
            DataType.VarChar,
            Length = 255)]
        [DataMember]
        public string posturl { get; set; }

        /// <summary>
        /// 实体列 是否显示
        /// </summary>
        [Column("isshow",
            DataType.Bit)]
        [DataMember]
        public bool isshow { get; set; }

        /// <summary>
        /// 实体列 接收邮件
        /// </summary>
        [Column("isrecivemail",
        DataType.Bit)]
        [DataMember]
        public bool isrecivemail { get; set; }
    }
}
