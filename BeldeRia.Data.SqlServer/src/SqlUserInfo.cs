/*
 * Reads and writes lb_userinfo rows through SqlHelper on an IDbProvider supplied by the caller,
 * addressing rows either by their own [id] or by the [userid] column. Inserts and updates use SQL
 * and parameters that SqlHelper builds from the entity, and lookups map the reader into one
 * entity.
 */
using System.Data;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlUserInfo : IUserInfo
	{
		#region IUserInfo Members

		public void Insert(IDbProvider provider, lb_userinfo info)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateInsertSql(info, out parameters);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}

		public void Update(IDbProvider provider, lb_userinfo info)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateUpdateSql(info, out parameters);
			// The update statement runs through ExecuteScalar and its result is discarded.
			SqlHelper.Instance.ExecuteScalar(provider, sql, parameters);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_userinfo] where [id]={0}", id);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public void DeleteFromUserID(IDbProvider provider, int userid)
		{
			// Deletes every row with this userid, so several rows go if several share it.
			string sql = string.Format("delete from [lb_userinfo] where [userid]={0}", userid);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_userinfo Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_userinfo] where [id]={0}", id);
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
			}
		}

		public lb_userinfo GetFromUserID(IDbProvider provider, int userid)
		{
			// Looks the row up by [userid] instead of [id], mapping the reader the same way as
			// Get.
			string sql = string.Format("select * from [lb_userinfo] where [userid]={0}", userid);
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
			}
		}
		#endregion
	}
}
