/*
 * Carries out the friend-link data operations on SQLite by building SQL text and passing it, with
 * the caller's provider, to the shared SqliteHelper instance. Insert and Update let the helper
 * generate the statement and its parameters from the entity. Delete, the single-row Get and the
 * filtered Get put their values straight into the SQL text instead. Each reader is opened in a
 * using block, so it is disposed once the entity or list has been built, even though the return
 * happens inside the block. Every list query sorts by the order column, lowest first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Data.Sqlite {
	/// <summary>
	/// 数据层：友链操作
	/// </summary>
	public class SqliteFrindLink : IFriendLink {
		#region IFriendLink 成员
		/// <summary>
		/// 获取全部友情链接数量
		/// </summary>
		public int Count(IDbProvider provider) {
			string sql = @"select count([id]) from [lb_friendlink]";
			// Convert.ToInt32 accepts whatever numeric type the scalar comes back as, whereas a
			// direct cast would fail unless the boxed value were exactly int.
			return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
		}
		/// <summary>
		/// 添加一条友情链接
		/// </summary>
		public void Insert(IDbProvider provider, lb_friendlink link) {
			IDataParameter[] parameters = null;
			// The helper fills parameters through the out argument, and this same array has to
			// reach ExecuteNonQuery so the generated placeholders get their values.
			var sql = SqliteHelper.Instance.CreateInsertSql(link, out parameters);
			SqliteHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}
		/// <summary>
		/// 更新一条友情链接
		/// </summary>
		public void Update(IDbProvider provider, lb_friendlink link) {
			IDataParameter[] parameters = null;
			var sql = SqliteHelper.Instance.CreateUpdateSql(link, out parameters);
			SqliteHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}
		/// <summary>
		/// 删除一条友情链接
		/// </summary>
		public void Delete(IDbProvider provider, int id) {
			// The integer id is formatted into the text, so id 7 gives "delete from
			// [lb_friendlink] where [id]=7".
			string sql = string.Format(@"delete from [lb_friendlink] where [id]={0}", id);
			SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
		}
		/// <summary>
		/// 获取一个友情链接
		/// </summary>
		public lb_friendlink Get(IDbProvider provider, int id) {
			string sql = string.Format(@"select * from [lb_friendlink] where [id]={0}", id);
			using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
				// The entity is built while the reader is still open, before the using block
				// disposes it.
				return SqliteHelper.Instance.ConvertToEntity<lb_friendlink>(reader);
			}
		}
		/// <summary>
		/// 获取全部友情链接(按照oreder值由小到大排序)
		/// </summary>
		public IList<lb_friendlink> Get(IDbProvider provider) {
			string sql = @"select * from [lb_friendlink] order by [order] asc";
			using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
				return SqliteHelper.Instance.ConvertToList<lb_friendlink>(reader);
			}
		}
		/// <summary>
		/// 获取符合条件的友情链接(按照oreder值由小到大排序)
		/// </summary>
		public IList<lb_friendlink> Get(IDbProvider provider, FriendLinkState selectState) {
			// The where clause comes entirely from selectState, giving "select * from
			// [lb_friendlink] where <clause> order by [order] asc"; order is bracketed because it
			// is an SQL keyword.
			string sql = "select * from [lb_friendlink] where "
											 + selectState.CreateSqlServerWhere()
											 + " order by [order] asc";

			using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
				return SqliteHelper.Instance.ConvertToList<lb_friendlink>(reader);
			}
		}
		#endregion
	}
}
