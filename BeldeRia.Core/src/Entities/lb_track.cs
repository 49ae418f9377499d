/*
 * Describes one row of the lb_track table as a serializable data-contract entity named "track".
 * Each property is mapped to a column through a Column attribute that gives its data type and
 * length. The constructor sets every property, so a new instance holds no null strings.
 */
using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    [Serializable]
    [Table("lb_track",
    Info=""
    )]
    [DataContract(Name="track")]
    public class lb_track : BaseEntity
    {
        /// <summary>
        /// Strings start empty, posttime starts at the local time the object is built, and id and
        /// blogid start at -1 until real values are assigned.
        /// </summary>
        public lb_track()
        {
            this.blogid = -1;
            this.id = -1;
            this.intro = string.Empty;
            this.ip = string.Empty;
            this.posttime = DateTime.Now;
            this.site = string.Empty;
            this.siteurl = string.Empty;
            this.title = string.Empty;
            this.url = string.Empty;
        }

        /// <summary>
        /// Marked as the primary key with auto-increment, non-nullable and four bytes long.
        /// </summary>
        [Column("id",
        DataType.Int32,
        Length = 4,
        CanNull = false,
        PrimaryKey = true,
        AutoIncrement = true)]
        [DataMember]
        public int id
        {
            get;
            set;
        }

        /// <summary>
        /// Marked non-nullable, and the constructor gives it -1 until a real value is set.
        /// </summary>
        [Column("blogid",
        DataType.Int32,
        Length = 4,
        CanNull = false)]       
        [DataMember]
        public int blogid
        {
            get;
            set;
        }

        [Column("url",
        DataType.VarChar,
        Length = 510
        )]       
        [DataMember]
        public string url
        {
            get;
            set;
        }

        [Column("title",
        DataType.VarChar,
        Length = 1000
        )]       
        [DataMember]
        public string title
        {
            get;
            set;
        }

        [Column("site",
        DataType.VarChar,
        Length = 2000
        )]       
        [DataMember]
        public string site
        {
            get;
            set;
        }

        [Column("siteurl",
        DataType.VarChar,
        Length = 510
        )]       
        [DataMember]
        public string siteurl
        {
            get;
            set;
        }

        [Column("intro",
        DataType.Text
        )]       
        [DataMember]
        public string intro
        {
            get;
            set;
        }

        /// <summary>
        /// Marked non-nullable, and the constructor's DateTime.Now default gives it a value even if
        /// it is never set.
        /// </summary>
        [Column("posttime",
        DataType.DateTime,
        CanNull = false
        )]       
        [DataMember]
        public DateTime posttime
        {
            get;
            set;
        }

        /// <summary>
        /// Also non-nullable, and the constructor's empty string keeps it from being null on a new
        /// instance.
        /// </summary>
        [Column("ip",
        DataType.VarChar,
        Length = 200,
        CanNull = false
        )]
        [DataMember]
        public string ip
        {
            get;
            set;
        }
    }
}
