/*
 * Maps a user group row through the Table and Column attributes and exposes it to WCF through the
 * data contract; a group holds a name, an intro and its competence text.
 */
using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// 用户组实体类
    /// </summary>
    [Serializable]
    [DataContract(Name = "usertype")]
	[Table("lb_usertype", Info="用户组表")]
	public class lb_usertype : BaseEntity
	{

		/// <summary>
		/// 自动编号
		/// </summary>
		[Column("id", DataType.Int32, Length = 4, CanNull = false, AutoIncrement = true, PrimaryKey = true)]
        [DataMember]
		public int id { get; set;}
				

		/// <summary>
		/// 组名
		/// </summary>
		[Column("name", DataType.VarChar, Length = 100, CanNull = false)]
        [DataMember]
        public string name { get; set;}
				

		/// <summary>
		/// 简介
		/// </summary>
		[Column("intro", DataType.VarChar, Length = 1000)]
        [DataMember]
        public string intro { get; set; }
		
		/// <summary>
		/// 权限
		/// </summary>
		[Column("competence", DataType.Text, CanNull = false)]
        [DataMember]
        public string competence { get; set; }
		
		/// <summary>
		/// The text columns start as empty strings and id starts at -1, so a new group is never
		/// built with null in the non-null name and competence columns.
		/// </summary>
		public lb_usertype()
		{
				competence = string.Empty;//权限
				id = -1;//自动编号
				intro = string.Empty;//简介
				name = string.Empty;//组名
		}
	}
}
