/*
 * Extends lb_simpleblog with the larger post columns: body text, edit details, a source name and
 * link, and a mails text, all mapped to lb_blog through Column attributes. The constructor also
 * sets the members inherited from lb_simpleblog, so one call yields a fully initialised post.
 */
namespace BeldeRia.Entity
{
    using System;
    using System.Collections.Generic;

    
    /// <summary>
    /// The Table attribute sits on this subclass. Because EntityTypeCache keys by runtime type,
    /// lb_blog and lb_simpleblog would be cached under separate keys.
    /// </summary>
    [Serializable, Table("lb_blog", Info="")]
    public class lb_blog : lb_simpleblog
    {
        private string _content;
        private bool _isedit;
        private string _edituser;
        private DateTime _edittime;
        private string _come;
        private string _comeurl;
        private string _mails;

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

        [Column("isedit", DataType.Bit, CanNull=false)]
        public bool isedit
        {
            get
            {
                return this._isedit;
            }
            set
            {
                this._isedit = value;
            }
        }

        [Column("edituser", DataType.VarChar, Length=100)]
        public string edituser
        {
            get
            {
                return this._edituser;
            }
            set
            {
                this._edituser = value;
            }
        }

        /// <summary>
        /// edittime is a required column, so the constructor fills it with the current time even
        /// while isedit is false.
        /// </summary>
        [Column("edittime", DataType.DateTime, CanNull=false)]
        public DateTime edittime
        {
            get
            {
                return this._edittime;
            }
            set
            {
                this._edittime = value;
            }
        }

        [Column("come", DataType.VarChar, Length=510)]
        public string come
        {
            get
            {
                return this._come;
            }
            set
            {
                this._come = value;
            }
        }

        [Column("comeurl", DataType.VarChar, Length=510)]
        public string comeurl
        {
            get
            {
                return this._comeurl;
            }
            set
            {
                this._comeurl = value;
            }
        }

        [Column("mails", DataType.Text)]
        public string mails
        {
            get
            {
                return this._mails;
            }
            set
            {
                this._mails = value;
            }
        }

        /// <summary>
        /// Unlike lb_comment, isshow starts true here, so a new post is visible by default. come
        /// starts as a fixed non-empty text while comeurl stays empty. tagmaps gets a fresh empty
        /// list so items can be added at once. Category is the only member set to null.
        /// </summary>
        public lb_blog()
        {
            this.Category = null;
            this.categoryid = -1;
            this.commentnum = 0;
            this.content = string.Empty;
            this.edittime = DateTime.Now;
            this.edituser = string.Empty;
            this.hits = 0;
            this.id = -1;
            this.intro = string.Empty;
            this.isedit = false;
            this.islock = false;
            this.isshow = true;
            this.istop = false;
            this.posttime = DateTime.Now;
            this.postuser = string.Empty;
            this.tags = string.Empty;
            this.title = string.Empty;
            this.tracknum = 0;
            this.come = "本站原创";
            this.comeurl = string.Empty;
            this.tagmaps = new List<lb_tagmap>();
            this.mails = string.Empty;
        }
    }
}
