/*
 * Maps one row of lb_category through Column attributes on each property. The constructor gives
 * every field a non-null starting value, so nothing read from a new instance is null.
 */
namespace BeldeRia.Entity
{
    using System;

    
    [Serializable, Table("lb_category", Info="")]
    public class lb_category : BaseEntity
    {
        /// <summary>
        /// These fields are read and written only through the matching properties, which store
        /// values unchecked.
        /// </summary>
        private int _id;
        private string _name;
        private string _info;
        private int _order;
        private bool _isurl;
        private string _url;
        private string _image;
        private short _view;
        private int _num;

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

        [Column("name", DataType.VarChar, Length=510, CanNull=false)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [Column("info", DataType.VarChar, Length=1000)]
        public string info
        {
            get
            {
                return this._info;
            }
            set
            {
                this._info = value;
            }
        }

        /// <summary>
        /// The column name order matches an SQL keyword; the attribute only records the name and
        /// adds no quoting.
        /// </summary>
        [Column("order", DataType.Int32, Length=4, CanNull=false)]
        public int order
        {
            get
            {
                return this._order;
            }
            set
            {
                this._order = value;
            }
        }

        /// <summary>
        /// isurl and url sit side by side, but nothing here ties one to the other, so url can hold
        /// text while isurl is false.
        /// </summary>
        [Column("isurl", DataType.Bit, CanNull=false)]
        public bool isurl
        {
            get
            {
                return this._isurl;
            }
            set
            {
                this._isurl = value;
            }
        }

        [Column("url", DataType.VarChar, Length=510)]
        public string url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }

        [Column("image", DataType.VarChar, Length=510)]
        public string image
        {
            get
            {
                return this._image;
            }
            set
            {
                this._image = value;
            }
        }

        /// <summary>
        /// view is a short mapped to Int16 with Length=1. There is no range check, so any short
        /// value is accepted.
        /// </summary>
        [Column("view", DataType.Int16, Length=1, CanNull=false)]
        public short view
        {
            get
            {
                return this._view;
            }
            set
            {
                this._view = value;
            }
        }

        [Column("num", DataType.Int32, Length=4, CanNull=false)]
        public int num
        {
            get
            {
                return this._num;
            }
            set
            {
                this._num = value;
            }
        }

        /// <summary>
        /// order starts at 0x3e8 (1000), while num and view start at 0, so a new category's order
        /// is well above the zero the other integers get. id starts at -1 and the string fields
        /// start empty.
        /// </summary>
        public lb_category()
        {
            this.id = -1;
            this.image = string.Empty;
            this.info = string.Empty;
            this.isurl = false;
            this.name = string.Empty;
            this.num = 0;
            this.order = 0x3e8;
            this.url = string.Empty;
            this.view = 0;
        }
    }
}
