/*
 * Maps the lb_visiter table to an entity. It records page, ip, user and time as required columns,
 * and refer, operation, language and viewer as optional ones, with an auto-increment id key. Each
 * property has a Column attribute that gives its length and nullability to the data layer.
 */
using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 实体 lb_visiter
    /// </summary>
    [Serializable]
    [Table("lb_visiter", Info="")]
    public class lb_visiter:BaseEntity
    {
        /// <summary>
        /// 构造
        /// </summary>
        public lb_visiter()
        {
            // id starts at -1, not 0, until the key column gets a real value.
            id = -1;
            // Every string starts empty, not null, so the required columns page, ip and user
            // already hold a value, and so do the optional ones.
            ip = string.Empty;
            language = string.Empty;
            operation = string.Empty;
            page = string.Empty;
            refer = string.Empty;
            // time takes the local time of construction, so an instance built and saved right away
            // is stamped at creation.
            time = DateTime.Now;
            user = string.Empty;
            viewer = string.Empty;
        }
        
        /// <summary>
        /// id
        /// </summary>
        [Column("id", DataType.Int32, Length=4, CanNull=false, AutoIncrement=true, PrimaryKey=true)]
        public int id { get; set; }
        /// <summary>
        /// page
        /// </summary>
        [Column("page", DataType.VarChar, Length=510, CanNull=false)]
        public string page { get; set; }
        /// <summary>
        /// ip
        /// </summary>
        [Column("ip", DataType.VarChar, Length=100, CanNull=false)]
        public string ip { get; set; }
        /// <summary>
        /// user
        /// </summary>
        [Column("user", DataType.VarChar, Length=100, CanNull=false)]
        public string user { get; set; }
        /// <summary>
        /// time
        /// </summary>
        [Column("time", DataType.DateTime, CanNull=false)]
        public DateTime time { get; set; }
        /// <summary>
        /// refer
        /// </summary>
        [Column("refer", DataType.VarChar, Length=510)]
        public string refer { get; set; }
        /// <summary>
        /// operation
        /// </summary>
        [Column("operation", DataType.VarChar, Length=100)]
        public string operation { get; set; }
        /// <summary>
        /// language
        /// </summary>
        [Column("language", DataType.VarChar, Length=40)]
        public string language { get; set; }
        /// <summary>
        /// viewer
        /// </summary>
        [Column("viewer", DataType.VarChar, Length=100)]
        public string viewer { get; set; }
    }
}
