/*
 * Reads and writes rows of the lb_archive table through the shared SqlHelper instance, running
 * every statement on the IDbProvider the caller passes in, so connection and transaction handling
 * stay with the caller. Insert and Update let SqlHelper generate parameterised SQL from the
 * entity. Lookups and deletes by id or by year and month format the integer values into the
 * statement text. Single-row reads map the reader to one entity and list reads map all rows, and
 * each reader is disposed before the method returns.
 */
using System;
using System.Data;
using System.Collections.Generic;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
	/// <summary>
	/// BeldeRia 文章归档 SqlServer 数据库访问组件
	/// </summary>
	public sealed class SqlArchive : IArchive
	{
		#region IArchive Members

		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_archive]";
			// Convert.ToInt32 turns the scalar count result into an int.
			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_archive archive)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateInsertSql(archive, out parameters);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}

		public void Update(IDbProvider provider, lb_archive archive)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateUpdateSql(archive, out parameters);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_archive] where [id]={0}", id);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		/// <summary>
		/// Removes every archive row for that year and month, whatever its id.
		/// </summary>
		public void Delete(IDbProvider provider, int year, int month)
		{
			string sql = string.Format("delete from [lb_archive] where [year]={0} and [month]={1}", year, month);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_archive Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_archive] where [id]={0}", id);
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_archive>(reader);
			}
		}

		public lb_archive Get(IDbProvider provider, int year, int month)
		{
			string sql = string.Format("select * from [lb_archive] where [year]={0} and [month]={1}", year, month);
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_archive>(reader);
			}
		}

		public IList<lb_archive> Get(IDbProvider provider)
		{
			// Descending id puts the row with the highest id first.
			string sql = "select * from [lb_archive] order by [id] desc";
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_archive>(reader);
			}
		}
		#endregion
	}
}
