/*
 * Reads and writes rows of the [lb_category] table through the shared SqlHelper instance, each
 * method running one statement on the caller's IDbProvider. Inserts and updates use the statement
 * and parameters that SqlHelper derives from the entity, while deletes and lookups format the id
 * straight into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlCategory : ICategory
	{
		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_category]";

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_category category)
		{
			IDataParameter[] pars = null;
			// SqlHelper fills pars through the out argument, and that array must be passed to
			// ExecuteNonQuery along with the statement it was made for.
			string sql = SqlHelper.Instance.CreateInsertSql(category, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Update(IDbProvider provider, lb_category category)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(category, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_category] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_category Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_category] where [id]={0}", id);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				// The entity is built from the reader before the using block disposes it.
				return SqlHelper.Instance.ConvertToEntity<lb_category>(idr);
			}
		}

		public IList<lb_category> Get(IDbProvider provider)
		{
			// When several rows share the same [order] value, the row with the higher id comes
			// first.
			string sql = "select * from [lb_category] order by [order] asc, [id] desc";

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_category>(idr);
			}
		}
	}
}
