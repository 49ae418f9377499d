/*
 * Counts, stores and deletes [lb_file] rows, and reads them either one row by id or one page at a
 * time, newest id first, through PageHelper.BuildPageSql.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlFile : IFile
	{
		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_file]";

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_file file)
		{
			IDataParameter[] pars = null;
			// SqlHelper produces both the statement text and its parameters from the entity, and
			// pars only fits the sql it was created with.
			string sql = SqlHelper.Instance.CreateInsertSql(file, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Update(IDbProvider provider, lb_file file)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(file, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_file] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_file Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_file] where [id]={0}", id);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				// The entity is read from the reader before the using block disposes it.
				return SqlHelper.Instance.ConvertToEntity<lb_file>(idr);
			}
		}

		public IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			// Page numbers below 1 are clamped to 1, and an empty where string passes no filter
			// condition.
			if (currentPage < 1) currentPage = 1;
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_file]", string.Empty, "[id]", "order by [id] desc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_file>(idr);
			}
		}
	}
}
