/*
 * Writes and reads [lb_imagetype] rows through SqlHelper, with each call running one statement on
 * the given provider. Deleting a type here leaves its [lb_image] rows in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlImageType : IImageType
	{
		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_imagetype]";

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_imagetype type)
		{
			IDataParameter[] pars = null;
			// SqlHelper derives both the insert text and the parameter array from the entity, and
			// the two go to ExecuteNonQuery together.
			string sql = SqlHelper.Instance.CreateInsertSql(type, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Update(IDbProvider provider, lb_imagetype type)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(type, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Delete(IDbProvider provider, int id)
		{
			// The int id is formatted straight into the statement text rather than sent as a
			// parameter.
			string sql = string.Format("delete from [lb_imagetype] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_imagetype Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_imagetype] where [id]={0}", id);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_imagetype>(idr);
			}
		}

		public IList<lb_imagetype> Get(IDbProvider provider)
		{
			// Reads the whole table in one unpaged query, lowest id first.
			string sql = "select * from [lb_imagetype] order by [id] asc";

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_imagetype>(idr);
			}
		}
	}
}
