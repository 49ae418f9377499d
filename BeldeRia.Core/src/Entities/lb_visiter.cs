/*
 * Maps a visit record onto the lb_visiter table through Column attributes and onto a data contract
 * named "visiter" for serialization. Besides id and time, it holds the visited page, address,
 * user, referrer, operation, language and viewer as strings. The constructor sets every string to
 * empty and time to the current local time, so a fresh instance has no null members.
 */
using System;
using System.Runtime.Serialization;
using BeldeRia.Core;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// lb_visiter:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
	[Serializable]
    [Table("lb_visiter", Info = "")]
    [DataContract(Name="visiter")]
    public class lb_visiter : BaseEntity
    {
        #region  构造函数
        public lb_visiter()
        {
            // id starts at -1 until a stored value replaces it; the column is the auto-increment
            // primary key.
            id = -1;
            ip = string.Empty;
            language = string.Empty;
            operation = string.Empty;
            page = string.Empty;
            refer = string.Empty;
            // time defaults to the moment the object is created, in local time.
            time = DateTime.Now;
            user = string.Empty;
            viewer = string.Empty;
        }
        #endregion

        #region  Public Properties

        [Column("id", DataType.Int32, CanNull = false, PrimaryKey = true, AutoIncrement = true, Length = 4)]
        [DataMember]
        public int id { get; set; }


        [Column("page", DataType.VarChar, CanNull = false, Length = 510)]
        [DataMember]
        public string page { get; set; }

        [Column("ip", DataType.VarChar, CanNull = false, Length = 100)]
        [DataMember]
        public string ip { get; set; }

        [Column("user", DataType.VarChar, CanNull = false, Length = 100)]
        [DataMember]
        public string user { get; set; }

        [Column("time", DataType.DateTime, CanNull = false)]
        [DataMember]
        public DateTime time { get; set; }

        /// <summary>
        /// refer, operation, language and viewer are the columns declared without CanNull = false;
        /// page, ip, user and time are declared non-null.
        /// </summary>
        [Column("refer", DataType.VarChar, Length = 510)]
        [DataMember]
        public string refer { get; set; }

        [Column("operation", DataType.VarChar, Length = 100)]
        [DataMember]
        public string operation { get; set; }

        [Column("language", DataType.VarChar, Length = 40)]
        [DataMember]
        public string language { get; set; }

        [Column("viewer", DataType.VarChar, Length = 100)]
        [DataMember]
        public string viewer { get; set; }


        #endregion
    }
}
