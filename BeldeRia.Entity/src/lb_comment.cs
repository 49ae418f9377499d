/*
 * Holds one row of the lb_comment table. Each property carries a Column attribute that gives the
 * column name, data type, length, nullability and key flags, which reflection can read to map the
 * object to and from the row. The constructor puts every field into a known state, so a new
 * instance never carries a null string.
 */
namespace BeldeRia.Entity
{
    using System;

   
    /// <summary>
    /// The Table attribute names the table and leaves Info empty. Serializable lets the whole
    /// object, private fields included, go through .NET serialization.
    /// </summary>
    [Serializable, Table("lb_comment", Info="")]
    public class lb_comment : BaseEntity
    {
        /// <summary>
        /// The properties add no checks on these backing fields, so any value, including a null
        /// string or a negative id, is stored as given.
        /// </summary>
        private int _id;
        private int _blogid;
        private string _title;
        private string _content;
        private DateTime _posttime;
        private string _user;
        private int _userid;
        private string _mail;
        private string _ip;
        private bool _ismailnew;
        private bool _isshow;

        /// <summary>
        /// PrimaryKey and AutoIncrement mark id as the key column whose value the database
        /// generates. These flags, like CanNull=false, are metadata only, and nothing in this class
        /// enforces them.
        /// </summary>
        [Column("id", DataType.Int32, Length=4, CanNull=false, AutoIncrement=true, PrimaryKey=true)]
        public int id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [Column("blogid", DataType.Int32, Length=4, CanNull=false)]
        public int blogid
        {
            get
            {
                return this._blogid;
            }
            set
            {
                this._blogid = value;
            }
        }

        /// <summary>
        /// title sets no CanNull, so the attribute constructor's default of true applies and the
        /// column is nullable, unlike content and user.
        /// </summary>
        [Column("title", DataType.VarChar, Length=510)]
        public string title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
            }
        }

        [Column("content", DataType.Text, CanNull=false)]
        public string content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }

        [Column("posttime", DataType.DateTime, CanNull=false)]
        public DateTime posttime
        {
            get
            {
                return this._posttime;
            }
            set
            {
                this._posttime = value;
            }
        }

        [Column("user", DataType.VarChar, Length=100, CanNull=false)]
        public string user
        {
            get
            {
                return this._user;
            }
            set
            {
                this._user = value;
            }
        }

        [Column("userid", DataType.Int32, Length=4, CanNull=false)]
        public int userid
        {
            get
            {
                return this._userid;
            }
            set
            {
                this._userid = value;
            }
        }

        [Column("mail", DataType.VarChar, Length=510)]
        public string mail
        {
            get
            {
                return this._mail;
            }
            set
            {
                this._mail = value;
            }
        }

        [Column("ip", DataType.VarChar, Length=200)]
        public string ip
        {
            get
            {
                return this._ip;
            }
            set
            {
                this._ip = value;
            }
        }

        [Column("ismailnew", DataType.Bit, CanNull=false)]
        public bool ismailnew
        {
            get
            {
                return this._ismailnew;
            }
            set
            {
                this._ismailnew = value;
            }
        }

        [Column("isshow", DataType.Bit, CanNull=false)]
        public bool isshow
        {
            get
            {
                return this._isshow;
            }
            set
            {
                this._isshow = value;
            }
        }

        /// <summary>
        /// blogid, userid and id start at -1 rather than 0. The strings start empty, so the
        /// non-null content and user columns never receive null from a fresh object. posttime is
        /// the local clock at construction time, not at save time. Both flags start false, so a new
        /// comment has isshow off until it is set.
        /// </summary>
        public lb_comment()
        {
            this.blogid = -1;
            this.userid = -1;
            this.content = string.Empty;
            this.id = -1;
            this.ip = string.Empty;
            this.ismailnew = false;
            this.mail = string.Empty;
            this.posttime = DateTime.Now;
            this.title = string.Empty;
            this.user = string.Empty;
            this.isshow = false;
        }
    }
}
