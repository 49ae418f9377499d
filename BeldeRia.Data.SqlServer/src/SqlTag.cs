/*
 * Reads and writes [lb_tag] rows, looked up either by numeric id or by tag name. Statements that
 * use a name place it between quotes after SafeSql doubles its single quotes, while id-based
 * statements format the number directly. Paged lists go through PageHelper.BuildPageSql and are
 * ordered either by newest id or by [num] descending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlTag : ITag
	{
		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_tag]";

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_tag tag)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateInsertSql(tag, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Update(IDbProvider provider, lb_tag tag)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(tag, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_tag] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public void Delete(IDbProvider provider, string tagName)
		{
			// A name such as O'Neil becomes 'O''Neil' in the statement. A null name is formatted
			// as an empty string between the quotes.
			string sql = string.Format("delete from [lb_tag] where [name]='{0}'", SafeSql(tagName));

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_tag Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_tag] where [id]={0}", id);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_tag>(idr);
			}
		}

		public lb_tag Get(IDbProvider provider, string tagName)
		{
			// Uses the same quote doubling as the name-based delete and matches the stored name
			// exactly.
			string sql = string.Format("select * from [lb_tag] where [name]='{0}'", SafeSql(tagName));

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_tag>(idr);
			}
		}

		public IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_tag]", string.Empty,
				"[id]", "order by [id] desc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_tag>(idr);
			}
		}

		public IList<lb_tag> GetOrderByHot(IDbProvider provider, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;
			// The "hot" list is sorted by [num] descending, with [id] still passed to BuildPageSql
			// as the key column.
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_tag]", string.Empty,
				"[id]", "order by [num] desc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_tag>(idr);
			}
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a T-SQL string literal. A null
		/// value is returned unchanged.
		/// </summary>
		private static string SafeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
