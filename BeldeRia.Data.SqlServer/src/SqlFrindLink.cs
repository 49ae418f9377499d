/*
 * Maps lb_friendlink rows to and from entities through SqlHelper on an IDbProvider supplied by the
 * caller. Inserts and updates use SQL and parameters that SqlHelper builds from the entity.
 * Counts, deletes and single reads use fixed statements with the id formatted in. Both list reads
 * sort by the [order] column ascending, and one of them narrows the rows with a condition produced
 * by the FriendLinkState value.
 */
using System;
using System.Data;

using System.Collections.Generic;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
	public class SqlFrindLink : IFriendLink
	{
		#region IFriendLink Members

		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_friendlink]";
			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_friendlink link)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateInsertSql(link, out parameters);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}

		public void Update(IDbProvider provider, lb_friendlink link)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateUpdateSql(link, out parameters);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_friendlink] where [id]={0}", id);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_friendlink Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_friendlink] where [id]={0}", id);
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_friendlink>(reader);
			}
		}

		public IList<lb_friendlink> Get(IDbProvider provider)
		{
			// [order] is bracketed because ORDER is a reserved word in SQL Server, and ascending
			// order puts the lowest [order] value first.
			string sql = "select * from [lb_friendlink] order by [order] asc";
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_friendlink>(reader);
			}
		}

		public IList<lb_friendlink> Get(IDbProvider provider, FriendLinkState selectState)
		{
			// The WHERE text comes entirely from CreateSqlServerWhere on the state, so that call
			// must yield a complete condition. The same [order] sort as the unfiltered list
			// follows it.
			string sql = "select * from [lb_friendlink] where "+selectState.CreateSqlServerWhere()+" order by [order] asc";
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_friendlink>(reader);
			}
		}
		#endregion
	}
}
