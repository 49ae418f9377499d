/*
 * Maps rows of the lb_visiter table to an entity. Each property carries a Column attribute giving
 * the column name, data type and, where set, a length and nullability. The id column is marked as
 * a non-null, auto-incremented primary key. The other columns hold the blog id, a timestamp, and
 * text for the IP, title, browser, operating system and referring URL.
 */
using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 访问表
    /// </summary>
    [Serializable]
    [Table("lb_visiter",
    Info = ""
    )]
    public class lb_visiter : BaseEntity
    {
        /// <summary>
        /// Primary key, non-null and auto-incremented, so its value is assigned by the database
        /// rather than set by the caller.
        /// </summary>
        [Column("id",
        DataType = DataType.Int32,
        Length = 4,
        CanNull = false,
        PrimaryKey = true,
        AutoIncrement = true)]
        public virtual int id
        {
            get;
            set;
        }

        [Column("blogid",
        DataType = DataType.Int32,
        Length = 4,
        CanNull = false)]       
        public virtual int blogid
        {
            get;
            set;
        }

        /// <summary>
        /// No Length or CanNull is given, unlike id and blogid.
        /// </summary>
        [Column("time",
        DataType = DataType.DateTime)]        
        public virtual DateTime time
        {
            get;
            set;
        }

        /// <summary>
        /// Allowed 4000 characters, while the other text columns are limited to 2000.
        /// </summary>
        [Column("ip",
        DataType = DataType.VarChar,
        Length = 4000
        )]        
        public virtual string ip
        {
            get;
            set;
        }

        [Column("title",
        DataType = DataType.VarChar,
        Length = 2000
        )]        
        public virtual string title
        {
            get;
            set;
        }

        [Column("browser",
        DataType = DataType.VarChar,
        Length = 2000
        )]       
        public virtual string browser
        {
            get;
            set;
        }

        [Column("os",
        DataType = DataType.VarChar,
        Length = 2000
        )]        
        public virtual string os
        {
            get;
            set;
        }

        [Column("urlfrom",
        DataType = DataType.VarChar,
        Length = 2000
        )]        
        public virtual string urlfrom
        {
            get;
            set;
        }
    }
}
