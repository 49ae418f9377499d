/*
 * Maps a row of lb_userinfo: a profile linked by userid, with mail, a question and answer, display
 * fields, and registration and last-login records. Each property carries a Column attribute, and
 * the constructor gives every field a value, so a new instance has no null strings and every
 * DateTime is set to the time of construction.
 */
namespace BeldeRia.Entity
{
    using System;

    
    [Serializable, Table("lb_userinfo", Info="")]
    public class lb_userinfo : BaseEntity
    {
        /// <summary>
        /// Fields are stored exactly as assigned; the properties do no trimming, length checks or
        /// other processing.
        /// </summary>
        private int _id;
        private int _userid;
        private string _mail;
        private string _question;
        private string _answer;
        private string _nickname;
        private DateTime _birthday;
        private short _sex;
        private string _face;
        private string _signature;
        private DateTime _regtime;
        private string _regip;
        private DateTime _lastlogintime;
        private string _lastloginip;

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

        /// <summary>
        /// userid is a required column separate from the auto-increment id. It starts at -1 until a
        /// caller assigns it.
        /// </summary>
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

        [Column("mail", DataType.VarChar, Length=100)]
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

        [Column("question", DataType.VarChar, Length=100)]
        public string question
        {
            get
            {
                return this._question;
            }
            set
            {
                this._question = value;
            }
        }

        [Column("answer", DataType.VarChar, Length=100)]
        public string answer
        {
            get
            {
                return this._answer;
            }
            set
            {
                this._answer = value;
            }
        }

        [Column("nickname", DataType.VarChar, Length=40)]
        public string nickname
        {
            get
            {
                return this._nickname;
            }
            set
            {
                this._nickname = value;
            }
        }

        /// <summary>
        /// birthday's column sets no CanNull, so the column is nullable, but DateTime is a value
        /// type and cannot hold null. The constructor therefore fills it with the current time.
        /// </summary>
        [Column("birthday", DataType.DateTime)]
        public DateTime birthday
        {
            get
            {
                return this._birthday;
            }
            set
            {
                this._birthday = value;
            }
        }

        /// <summary>
        /// sex is a short mapped as Int16 with Length=1 to a nullable column. The property accepts
        /// any short, and the constructor sets 1.
        /// </summary>
        [Column("sex", DataType.Int16, Length=1)]
        public short sex
        {
            get
            {
                return this._sex;
            }
            set
            {
                this._sex = value;
            }
        }

        [Column("face", DataType.VarChar, Length=510)]
        public string face
        {
            get
            {
                return this._face;
            }
            set
            {
                this._face = value;
            }
        }

        /// <summary>
        /// signature is the widest string column here at Length=2000, against 40 for nickname. The
        /// property enforces neither length.
        /// </summary>
        [Column("signature", DataType.VarChar, Length=2000)]
        public string signature
        {
            get
            {
                return this._signature;
            }
            set
            {
                this._signature = value;
            }
        }

        /// <summary>
        /// regtime, regip, lastlogintime and lastloginip are required columns. The constructor
        /// gives the two times the current local time and the two addresses an empty string, which
        /// satisfies non-null without holding a real address.
        /// </summary>
        [Column("regtime", DataType.DateTime, CanNull=false)]
        public DateTime regtime
        {
            get
            {
                return this._regtime;
            }
            set
            {
                this._regtime = value;
            }
        }

        [Column("regip", DataType.VarChar, Length=100, CanNull=false)]
        public string regip
        {
            get
            {
                return this._regip;
            }
            set
            {
                this._regip = value;
            }
        }

        [Column("lastlogintime", DataType.DateTime, CanNull=false)]
        public DateTime lastlogintime
        {
            get
            {
                return this._lastlogintime;
            }
            set
            {
                this._lastlogintime = value;
            }
        }

        [Column("lastloginip", DataType.VarChar, Length=100, CanNull=false)]
        public string lastloginip
        {
            get
            {
                return this._lastloginip;
            }
            set
            {
                this._lastloginip = value;
            }
        }

        /// <summary>
        /// Example: an object built with nothing changed carries sex 1, userid -1 and id -1.
        /// birthday, lastlogintime and regtime each come from a separate DateTime.Now reading, so
        /// they may differ by a few ticks.
        /// </summary>
        public lb_userinfo()
        {
            this.answer = string.Empty;
            this.birthday = DateTime.Now;
            this.face = string.Empty;
            this.id = -1;
            this.lastloginip = string.Empty;
            this.lastlogintime = DateTime.Now;
            this.mail = string.Empty;
            this.nickname = string.Empty;
            this.question = string.Empty;
            this.regip = string.Empty;
            this.regtime = DateTime.Now;
            this.sex = 1;
            this.signature = string.Empty;
            this.userid = -1;
        }
    }
}
