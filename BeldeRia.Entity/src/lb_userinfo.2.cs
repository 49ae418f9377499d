/*
 * Maps the lb_userinfo table to an entity. It has an auto-increment id key, a userid column,
 * contact and profile fields, and registration and last-login details, and each one gets its type,
 * length and nullability from a Column attribute. The constructor assigns all fourteen properties,
 * so no string starts null and every date has a value.
 */
using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 实体 lb_userinfo
    /// </summary>
    [Serializable]
    [Table("lb_userinfo", Info="")]
    public class lb_userinfo:BaseEntity
    {
        /// <summary>
        /// 构造
        /// </summary>
        public lb_userinfo()
        {
            // Strings start empty, so CanNull=false text columns such as regip and lastloginip
            // hold a non-null value even when the caller never sets them.
            answer = string.Empty;
            // birthday, regtime and lastlogintime all take the local time of construction. Callers
            // loading a stored row must overwrite them, or the row will carry the creation time.
            birthday = DateTime.Now;
            face = string.Empty;
            id = -1;
            lastloginip = string.Empty;
            lastlogintime = DateTime.Now;
            mail = string.Empty;
            nickname = string.Empty;
            question = string.Empty;
            regip = string.Empty;
            regtime = DateTime.Now;
            // sex is a short, mapped as DataType.Int16 with Length=1, and it starts at 1 instead
            // of the default 0.
            sex = 1;
            signature = string.Empty;
            // Like id, userid starts at -1, not 0, until a real value is assigned.
            userid = -1;
        }
        
        /// <summary>
        /// id
        /// </summary>
        [Column("id", DataType.Int32, Length=4, CanNull=false, AutoIncrement=true, PrimaryKey=true)]
        public int id { get; set; }
        /// <summary>
        /// userid
        /// </summary>
        [Column("userid", DataType.Int32, Length=4, CanNull=false)]
        public int userid { get; set; }
        /// <summary>
        /// mail
        /// </summary>
        [Column("mail", DataType.VarChar, Length=100)]
        public string mail { get; set; }
        /// <summary>
        /// question
        /// </summary>
        [Column("question", DataType.VarChar, Length=100)]
        public string question { get; set; }
        /// <summary>
        /// answer
        /// </summary>
        [Column("answer", DataType.VarChar, Length=100)]
        public string answer { get; set; }
        /// <summary>
        /// nickname
        /// </summary>
        [Column("nickname", DataType.VarChar, Length=40)]
        public string nickname { get; set; }
        /// <summary>
        /// birthday
        /// </summary>
        [Column("birthday", DataType.DateTime)]
        public DateTime birthday { get; set; }
        /// <summary>
        /// sex
        /// </summary>
        [Column("sex", DataType.Int16, Length=1)]
        public short sex { get; set; }
        /// <summary>
        /// face
        /// </summary>
        [Column("face", DataType.VarChar, Length=510)]
        public string face { get; set; }
        /// <summary>
        /// signature
        /// </summary>
        [Column("signature", DataType.VarChar, Length=2000)]
        public string signature { get; set; }
        /// <summary>
        /// regtime
        /// </summary>
        [Column("regtime", DataType.DateTime, CanNull=false)]
        public DateTime regtime { get; set; }
        /// <summary>
        /// regip
        /// </summary>
        [Column("regip", DataType.VarChar, Length=100, CanNull=false)]
        public string regip { get; set; }
        /// <summary>
        /// lastlogintime
        /// </summary>
        [Column("lastlogintime", DataType.DateTime, CanNull=false)]
        public DateTime lastlogintime { get; set; }
        /// <summary>
        /// lastloginip
        /// </summary>
        [Column("lastloginip", DataType.VarChar, Length=100, CanNull=false)]
        public string lastloginip { get; set; }
    }
}
