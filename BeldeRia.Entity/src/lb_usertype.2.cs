/*
 * Maps the lb_usertype table to an entity with an auto-increment id key, a required name, an
 * optional intro and a required competence column of type Text. The constructor fills all four
 * properties.
 */
using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 实体 lb_usertype
    /// </summary>
    [Serializable]
    [Table("lb_usertype", Info="")]
    public class lb_usertype:BaseEntity
    {
        /// <summary>
        /// 构造
        /// </summary>
        public lb_usertype()
        {
            // Empty strings give the CanNull=false columns name and competence a non-null value
            // before a caller assigns them, and id starts at -1.
            competence = string.Empty;
            id = -1;
            intro = string.Empty;
            name = string.Empty;
        }
        
        /// <summary>
        /// id
        /// </summary>
        [Column("id", DataType.Int32, Length=4, CanNull=false, AutoIncrement=true, PrimaryKey=true)]
        public int id { get; set; }
        /// <summary>
        /// name
        /// </summary>
        [Column("name", DataType.VarChar, Length=100, CanNull=false)]
        public string name { get; set; }
        /// <summary>
        /// intro
        /// </summary>
        [Column("intro", DataType.VarChar, Length=1000)]
        public string intro { get; set; }
        /// <summary>
        /// competence
        /// </summary>
        [Column("competence", DataType.Text, CanNull=false)]
        public string competence { get; set; }
    }
}
