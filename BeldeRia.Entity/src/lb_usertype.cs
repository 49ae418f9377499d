/*
 * Maps a row of lb_usertype: an auto-increment id, a required name, an optional intro and a
 * required competence text column, each described by its Column attribute.
 */
namespace BeldeRia.Entity
{
    using System;

   
    [Serializable, Table("lb_usertype", Info="")]
    public class lb_usertype : BaseEntity
    {
        private int _id;
        private string _name;
        private string _intro;
        private string _competence;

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

        [Column("name", DataType.VarChar, Length=100, CanNull=false)]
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

        [Column("intro", DataType.VarChar, Length=1000)]
        public string intro
        {
            get
            {
                return this._intro;
            }
            set
            {
                this._intro = value;
            }
        }

        /// <summary>
        /// competence is a Text column with CanNull=false, but the property itself accepts null.
        /// Keeping it non-null relies on the constructor default and on callers.
        /// </summary>
        [Column("competence", DataType.Text, CanNull=false)]
        public string competence
        {
            get
            {
                return this._competence;
            }
            set
            {
                this._competence = value;
            }
        }

        /// <summary>
        /// id starts at -1 and the three strings start empty, so a new instance already satisfies
        /// the non-null name and competence columns before any value is set.
        /// </summary>
        public lb_usertype()
        {
            this.competence = string.Empty;
            this.id = -1;
            this.intro = string.Empty;
            this.name = string.Empty;
        }
    }
}
