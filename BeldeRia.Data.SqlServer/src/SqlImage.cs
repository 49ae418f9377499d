/*
 * Manages [lb_image] rows, which are grouped by a [typeid] column. Besides single-row insert,
 * update, delete and lookup, it counts, deletes and lists all images that share one typeid. Those
 * lists come back unpaged, lowest id first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlImage : IImage
	{
		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_image]";

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public int CountFromTypeID(IDbProvider provider, int typeid)
		{
			// The two literals are joined before formatting, so {0} is filled with typeid.
			string sql = string.Format("select count([id]) from [lb_image]" + " where [typeid]={0}", typeid);

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_image image)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateInsertSql(image, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Update(IDbProvider provider, lb_image image)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(image, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_image] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public void DeleteFromTypeID(IDbProvider provider, int typeid)
		{
			// Removes every image with this typeid in one statement. Rows of [lb_imagetype] are
			// not touched here.
			string sql = string.Format("delete from [lb_image] where [typeid]={0}", typeid);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_image Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_image] where [id]={0}", id);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				// The entity is converted before the reader is disposed.
				return SqlHelper.Instance.ConvertToEntity<lb_image>(idr);
			}
		}

		public IList<lb_image> GetFromTypeID(IDbProvider provider, int typeid)
		{
			// Every matching row is read in one query with no paging, lowest id first.
			string sql = string.Format("select * from [lb_image] where [typeid]={0} order by [id] asc", typeid);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_image>(idr);
			}
		}
	}
}
