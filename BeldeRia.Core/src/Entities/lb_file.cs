/*
 * Maps a stored file record onto the lb_file table through Column attributes and onto a data
 * contract named "file" through DataMember. The constructor gives every property a non-null
 * starting value.
 */
using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// lb_file:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
	[Serializable]
    [DataContract(Name="file")]
    [Table("lb_file", Info = "")]
    public class lb_file : BaseEntity
    {
        #region  构造函数
        public lb_file()
        {
            // Counters start at zero, and strings start empty rather than null, so string
            // properties can be read before they are set.
            hits = 0;
            // id starts at -1 until a stored value replaces it; the column is marked as an
            // auto-increment primary key.
            id = -1;
            intro = string.Empty;
            name = string.Empty;
            path = string.Empty;
            // DateTime.Now stamps the record with the local time at construction.
            time = DateTime.Now;
            type = string.Empty;
        }
        #endregion

        #region  Public Properties
        [Column("id", DataType.Int32, CanNull = false, PrimaryKey = true, AutoIncrement = true, Length = 4)]
        [DataMember]
        public int id { get; set; }

        [Column("name", DataType.VarChar, CanNull = false, Length = 510)]
        [DataMember]
        public string name { get; set; }

        [Column("path", DataType.VarChar, CanNull = false, Length = 510)]
        [DataMember]
        public string path { get; set; }

        [Column("type", DataType.VarChar, CanNull = false, Length = 100)]
        [DataMember]
        public string type { get; set; }

        [Column("hits", DataType.Int32, CanNull = false, Length = 4)]
        [DataMember]
        public int hits { get; set; }

        [Column("time", DataType.DateTime, CanNull = false)]
        [DataMember]
        public DateTime time { get; set; }

        /// <summary>
        /// intro is the only column here declared without CanNull = false.
        /// </summary>
        [Column("intro", DataType.VarChar, Length = 2000)]
        [DataMember]
        public string intro { get; set; }
        #endregion
    }
}
