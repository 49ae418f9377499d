/*
 * Maps a row of lb_archive, which holds a year, a month and a count num beside an auto-increment
 * id.
 */
namespace BeldeRia.Entity
{
    using System;

    
    [Serializable, Table("lb_archive", Info="")]
    public class lb_archive : BaseEntity
    {
        private int _id;
        private int _year;
        private int _month;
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

        [Column("year", DataType.Int32, Length=4, CanNull=false)]
        public int year
        {
            get
            {
                return this._year;
            }
            set
            {
                this._year = value;
            }
        }

        /// <summary>
        /// month is a plain int with no range check. The constructor's 0 lies outside 1 to 12, so a
        /// fresh object names no real month until it is set.
        /// </summary>
        [Column("month", DataType.Int32, Length=4, CanNull=false)]
        public int month
        {
            get
            {
                return this._month;
            }
            set
            {
                this._month = value;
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
        /// num starts at 1 rather than 0, while year and month start at 0 and id at -1.
        /// </summary>
        public lb_archive()
        {
            this.id = -1;
            this.year = 0;
            this.month = 0;
            this.num = 1;
        }
    }
}
