using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// BeldeRia.Entity:实体类lb_config。
    /// </summary>
    [Serializable]
    [Table("lb_config", Info = "")]
    public class lb_config : BaseEntity
    {

        #region Model

        private int id_;
        /// <summary>
        /// Auto-incremented primary key; it starts at 0 here, not the -1 the other records set.
        /// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get { return id_; } set { id_ = value; } }


        private string title_;
        /// <summary>
        /// title is the only required text column in this first group; intro through tcp carry no
        /// CanNull=false.
        /// </summary>
        [Column("title", DataType.VarChar, Length = 510, CanNull = false)]
        public string title { get { return title_; } set { title_ = value; } }


        private string intro_;
        [Column("intro", DataType.VarChar, Length = 1000)]
        public string intro { get { return intro_; } set { intro_ = value; } }


        private string url_;
        [Column("url", DataType.VarChar, Length = 510)]
        public string url { get { return url_; } set { url_ = value; } }


        private string logo_;
        [Column("logo", DataType.VarChar, Length = 510)]
        public string logo { get { return logo_; } set { logo_ = value; } }


        private string master_;
        [Column("master", DataType.VarChar, Length = 100)]
        public string master { get { return master_; } set { master_ = value; } }


        private string mail_;
        [Column("mail", DataType.VarChar, Length = 100)]
        public string mail { get { return mail_; } set { mail_ = value; } }


        private string copyright_;
        [Column("copyright", DataType.VarChar, Length = 2000)]
        public string copyright { get { return copyright_; } set { copyright_ = value; } }


        private string tcp_;
        [Column("tcp", DataType.VarChar, Length = 100)]
        public string tcp { get { return tcp_; } set { tcp_ = value; } }


        private int blogpage_;
        /// <summary>
        /// blogpage and commentpage are required integers, but both read 0 on a new object until
        /// they are set.
        /// </summary>
        [Column("blogpage", DataType.Int32, Length = 4, CanNull = false)]
        public int blogpage { get { return blogpage_; } set { blogpage_ = value; } }


        private int commentpage_;
        [Column("commentpage", DataType.Int32, Length = 4, CanNull = false)]
        public int commentpage { get { return commentpage_; } set { commentpage_ = value; } }


        private string badip_;
        /// <summary>
        /// badip, baduser and badchars are single strings with Length=2000; nothing in this class
        /// splits or checks them, so their format is set entirely by the code that reads them.
        /// </summary>
        [Column("badip", DataType.VarChar, Length = 2000)]
        public string badip { get { return badip_; } set { badip_ = value; } }


        private string baduser_;
        [Column("baduser", DataType.VarChar, Length = 2000)]
        public string baduser { get { return baduser_; } set { baduser_ = value; } }


        private string badchars_;
        [Column("badchars", DataType.VarChar, Length = 2000)]
        public string badchars { get { return badchars_; } set { badchars_ = value; } }


        private DateTime buildtime_;
        /// <summary>
        /// Required, yet with no constructor it holds DateTime.MinValue on a new object until set.
        /// </summary>
        [Column("buildtime", DataType.DateTime, CanNull = false)]
        public DateTime buildtime { get { return buildtime_; } set { buildtime_ = value; } }


        private bool issmtp_;
        /// <summary>
        /// issmtp is required, while smtpsender, smtpserver, smtpuser and smtppassword have no
        /// CanNull=false and stay null until set.
        /// </summary>
        [Column("issmtp", DataType.Bit, CanNull = false)]
        public bool issmtp { get { return issmtp_; } set { issmtp_ = value; } }


        private string smtpsender_;
        [Column("smtpsender", DataType.VarChar, Length = 255)]
        public string smtpsender { get { return smtpsender_; } set { smtpsender_ = value; } }


        private string smtpserver_;
        [Column("smtpserver", DataType.VarChar, Length = 100)]
        public string smtpserver { get { return smtpserver_; } set { smtpserver_ = value; } }


        private string smtpuser_;
        [Column("smtpuser", DataType.VarChar, Length = 100)]
        public string smtpuser { get { return smtpuser_; } set { smtpuser_ = value; } }


        private string smtppassword_;
        [Column("smtppassword", DataType.VarChar, Length = 100)]
        public string smtppassword { get { return smtppassword_; } set { smtppassword_ = value; } }


        private bool iswater_;
        /// <summary>
        /// iswater and watertype are required; watertype is a short mapped as Int16 with Length=1,
        /// where every int column here uses Int32 with Length=4.
        /// </summary>
        [Column("iswater", DataType.Bit, CanNull = false)]
        public bool iswater { get { return iswater_; } set { iswater_ = value; } }


        private short watertype_;
        [Column("watertype", DataType.Int16, Length = 1, CanNull = false)]
        public short watertype { get { return watertype_; } set { watertype_ = value; } }


        private string waterstring_;
        /// <summary>
        /// waterstring, waterfont and waterimage are optional strings; none is checked against the
        /// others or against watertype in this class.
        /// </summary>
        [Column("waterstring", DataType.VarChar, Length = 510)]
        public string waterstring { get { return waterstring_; } set { waterstring_ = value; } }


        private string waterfont_;
        [Column("waterfont", DataType.VarChar, Length = 40)]
        public string waterfont { get { return waterfont_; } set { waterfont_ = value; } }


        private int watersize_;
        /// <summary>
        /// watersize and wateralpha are optional plain ints with no range checks in this class;
        /// both start at 0.
        /// </summary>
        [Column("watersize", DataType.Int32, Length = 4)]
        public int watersize { get { return watersize_; } set { watersize_ = value; } }


        private string waterimage_;
        [Column("waterimage", DataType.VarChar, Length = 510)]
        public string waterimage { get { return waterimage_; } set { waterimage_ = value; } }


        private string waterpos_;
        /// <summary>
        /// waterpos is the one required water text column, but like all strings here it starts null
        /// on a new object.
        /// </summary>
        [Column("waterpos", DataType.VarChar, Length = 40, CanNull = false)]
        public string waterpos { get { return waterpos_; } set { waterpos_ = value; } }


        private int wateralpha_;
        [Column("wateralpha", DataType.Int32, Length = 4)]
        public int wateralpha { get { return wateralpha_; } set { wateralpha_ = value; } }


        private bool isupload_;
        /// <summary>
        /// From isupload through isopen every column is CanNull=false.
        /// </summary>
        [Column("isupload", DataType.Bit, CanNull = false)]
        public bool isupload { get { return isupload_; } set { isupload_ = value; } }


        private int uploadsize_;
        /// <summary>
        /// uploadsize has no unit stated in this class and starts at 0.
        /// </summary>
        [Column("uploadsize", DataType.Int32, Length = 4, CanNull = false)]
        public int uploadsize { get { return uploadsize_; } set { uploadsize_ = value; } }


        private string uploadfiles_;
        /// <summary>
        /// uploadfiles and uploadpath are required strings with Length=2000 and Length=510, stored
        /// as given with no parsing here.
        /// </summary>
        [Column("uploadfiles", DataType.VarChar, Length = 2000, CanNull = false)]
        public string uploadfiles { get { return uploadfiles_; } set { uploadfiles_ = value; } }


        private string uploadpath_;
        [Column("uploadpath", DataType.VarChar, Length = 510, CanNull = false)]
        public string uploadpath { get { return uploadpath_; } set { uploadpath_ = value; } }


        private bool ischange_;
        /// <summary>
        /// ischange is a required bit, false on a new object.
        /// </summary>
        [Column("ischange", DataType.Bit, CanNull = false)]
        public bool ischange { get { return ischange_; } set { ischange_ = value; } }


        private string skinname_;
        /// <summary>
        /// The four skin strings are all required, yet each starts null, so a new lb_config has
        /// none of them until set.
        /// </summary>
        [Column("skinname", DataType.VarChar, Length = 100, CanNull = false)]
        public string skinname { get { return skinname_; } set { skinname_ = value; } }


        private string skinpath_;
        [Column("skinpath", DataType.VarChar, Length = 510, CanNull = false)]
        public string skinpath { get { return skinpath_; } set { skinpath_ = value; } }


        private string skinurl_;
        [Column("skinurl", DataType.VarChar, Length = 510, CanNull = false)]
        public string skinurl { get { return skinurl_; } set { skinurl_ = value; } }


        private string skinauthor_;
        [Column("skinauthor", DataType.VarChar, Length = 100, CanNull = false)]
        public string skinauthor { get { return skinauthor_; } set { skinauthor_ = value; } }


        private int posttime_;
        /// <summary>
        /// posttime is an int with no unit stated here; it starts at 0.
        /// </summary>
        [Column("posttime", DataType.Int32, Length = 4, CanNull = false)]
        public int posttime { get { return posttime_; } set { posttime_ = value; } }


        private bool isreg_;
        /// <summary>
        /// isreg, istrack, iscomment and isopen are independent bits, each false on a new object.
        /// </summary>
        [Column("isreg", DataType.Bit, CanNull = false)]
        public bool isreg { get { return isreg_; } set { isreg_ = value; } }


        private bool istrack_;
        [Column("istrack", DataType.Bit, CanNull = false)]
        public bool istrack { get { return istrack_; } set { istrack_ = value; } }


        private bool iscomment_;
        [Column("iscomment", DataType.Bit, CanNull = false)]
        public bool iscomment { get { return iscomment_; } set { iscomment_ = value; } }


        private bool isopen_;
        [Column("isopen", DataType.Bit, CanNull = false)]
        public bool isopen { get { return isopen_; } set { isopen_ = value; } }

        #endregion

    }
}
