/*
 * Maps the lb_track table to an entity. Table and Column attributes give each of the nine
 * properties its column name, DataType, length, nullability and key settings, and id is the
 * auto-increment primary key. The constructor gives every property a value, so a fresh instance
 * has no null strings.
 */
using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 实体 lb_track
    /// </summary>
    [Serializable]
    [Table("lb_track", Info="")]
    public class lb_track:BaseEntity
    {
        /// <summary>
        /// 构造
        /// </summary>
        public lb_track()
        {
            // Both integer columns are CanNull=false, and they start at -1, not 0, until real
            // values are assigned.
            blogid = -1;
            id = -1;
            // Empty strings, not null, give columns such as ip, which is CanNull=false, a non-null
            // value before any assignment.
            intro = string.Empty;
            ip = string.Empty;
            // Filled with the local time at the moment of construction, so posttime already has a
            // value when a caller never sets it.
            posttime = DateTime.Now;
            site = string.Empty;
            siteurl = string.Empty;
            title = string.Empty;
            url = string.Empty;
        }
        
        /// <summary>
        /// id
        /// </summary>
        [Column("id", DataType.Int32, Length=4, CanNull=false, AutoIncrement=true, PrimaryKey=true)]
        public int id { get; set; }
        /// <summary>
        /// blogid
        /// </summary>
        [Column("blogid", DataType.Int32, Length=4, CanNull=false)]
        public int blogid { get; set; }
        /// <summary>
        /// url
        /// </summary>
        [Column("url", DataType.VarChar, Length=510)]
        public string url { get; set; }
        /// <summary>
        /// title
        /// </summary>
        [Column("title", DataType.VarChar, Length=1000)]
        public string title { get; set; }
        /// <summary>
        /// site
        /// </summary>
        [Column("site", DataType.VarChar, Length=2000)]
        public string site { get; set; }
        /// <summary>
        /// siteurl
        /// </summary>
        [Column("siteurl", DataType.VarChar, Length=510)]
        public string siteurl { get; set; }
        /// <summary>
        /// intro
        /// </summary>
        [Column("intro", DataType.Text)]
        public string intro { get; set; }
        /// <summary>
        /// posttime
        /// </summary>
        [Column("posttime", DataType.DateTime, CanNull=false)]
        public DateTime posttime { get; set; }
        /// <summary>
        /// ip
        /// </summary>
        [Column("ip", DataType.VarChar, Length=200, CanNull=false)]
        public string ip { get; set; }
    }
}
