/*
 * Maps the lb_file table of stored files, each with a name, path, type, download count, upload
 * time and intro. Every column except intro is CanNull = false, and intro may hold up to 2000
 * characters.
 */
using System;
using BeldeRia.Entity;

namespace BeldeRia.Entity {

    /// <summary>
	///  文件存放数据
	/// </summary>
    [Serializable]
    [Table("lb_file", Info = "文件存放数据")]
    public class lb_file : BaseEntity {

		/// <summary>
		///  主键
		/// </summary>
        [Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        public int id { get; set; }

		/// <summary>
		///  文件名
		/// </summary>
        [Column("name", DataType.VarChar, Length = 510, CanNull = false)]
        public string name { get; set; }

        /// <summary>
		///  文件路径
		/// </summary>
        [Column("path", DataType.VarChar, Length = 510, CanNull = false)]
        public string path { get; set; }

		/// <summary>
		///  文件类型
		/// </summary>
        [Column("type", DataType.VarChar, Length = 100, CanNull = false)]
        public string type { get; set; }

		/// <summary>
		///  下载量
		/// </summary>
        [Column("hits", DataType.Int32, Length = 4, CanNull = false)]
        public int hits { get; set; }

		/// <summary>
		///  上传时间
		/// </summary>
        [Column("time", DataType.DateTime, CanNull = false)]
        public DateTime time { get; set; }

		/// <summary>
		///  文件简介
		/// </summary>
        [Column("intro", DataType.VarChar, Length = 2000)]
        public string intro { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public lb_file()
        {
            // The download count starts at 0 and the key at -1.
            this.hits = 0;
            this.id = -1;
            this.intro = string.Empty;
            this.name = string.Empty;
            this.path = string.Empty;
            // time is the local clock when the object is built, and it stands as the upload time
            // unless it is reassigned before saving.
            this.time = DateTime.Now;
            // type starts as an empty string because its column is CanNull = false, so the
            // property never starts null.
            this.type = string.Empty;
        }
    }
}
