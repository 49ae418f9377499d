/*
 * Maps the lb_user table of blog users. id, typeid, name, password and postnum are columns, and
 * every one of them is CanNull = false. userinfo and usertype carry Table attributes naming
 * lb_userinfo and lb_usertype, so they hold related entities rather than columns of lb_user.
 */
using System;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Entities {

    /// <summary>
	///  博客用户数据
	/// </summary>
    [Serializable]
    [Table("lb_user", Info = "博客用户数据")]
    public class lb_user : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  用户类型标识
		/// </summary>
        [Column("typeid", DataType.Int32, Length = 4, CanNull = false)]
        public int typeid { get; set; }

		/// <summary>
		///  用户名
		/// </summary>
        [Column("name", DataType.VarChar, Length = 100, CanNull = false)]
        public string name { get; set; }

		/// <summary>
		///  用户密码
		/// </summary>
        [Column("password", DataType.VarChar, Length = 200, CanNull = false)]
        public string password { get; set; }

        /// <summary>
        /// 用户详细
        /// </summary>
        [Table("lb_userinfo")]
        public BeldeRia.Core.Entities.lb_userinfo userinfo { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        [Table("lb_usertype")]
        public BeldeRia.Core.Entities.lb_usertype usertype { get; set; }


		/// <summary>
		///  发表文章数
		/// </summary>
        [Column("postnum", DataType.Int32, Length = 4, CanNull = false)]
        public int postnum { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_user()
        {
			this.id=-1;
			this.name=string.Empty;
			this.password=string.Empty;
			// typeid starts at -1 until a user type is assigned.
			this.typeid=-1;
            // Both related entities start null, and nothing in this class loads them, so check
            // them before reading.
            this.userinfo = null;
            this.usertype = null;
			this.postnum=0;
        }
    }
}
