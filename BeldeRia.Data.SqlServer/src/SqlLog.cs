/*
 * Persists and queries lb_log rows through SqlHelper on the caller's IDbProvider. It covers count,
 * insert, update, deletion by id or by time range, a single lookup and a paged listing. The
 * time-range deletes write the DateTime values into the SQL as ISO 8601 style literals. The paged
 * read builds its query with PageHelper.BuildPageSql, newest id first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
	/// <summary>
	/// BeldeRia 网站日志 Sql Server 数据库访问组件
	/// </summary>
	public sealed class SqlLog : ILog
	{
		#region ILog Members

		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_log]";
			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_log log)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateInsertSql(log, out parameters);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}

		public void Update(IDbProvider provider, lb_log log)
		{
			IDataParameter[] parameters;
			string sql = SqlHelper.Instance.CreateUpdateSql(log, out parameters);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
		}

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_log] where [id]={0}", id);
			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // The invariant culture and the yyyy-MM-ddTHH:mm:ss.fff pattern give a literal that
            // SQL Server reads the same way under any language setting. BETWEEN includes both
            // endpoints, so rows stamped exactly at startTime or endTime are deleted too.
            string sql = string.Format(CultureInfo.InvariantCulture, "delete from [lb_log] where [time] between '{0:yyyy-MM-ddTHH:mm:ss.fff}' and '{1:yyyy-MM-ddTHH:mm:ss.fff}'", startTime, endTime);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromDateTime(IDbProvider provider, DateTime endTime)
        {
            // Removes every row strictly older than endTime; a row stamped exactly at endTime
            // stays.
            string sql = string.Format(CultureInfo.InvariantCulture, "delete from [lb_log] where [time] < '{0:yyyy-MM-ddTHH:mm:ss.fff}'", endTime);
            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }


		public lb_log Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_log] where [id]={0}", id);
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_log>(reader);
			}
		}

		public IList<lb_log> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			// Page numbers below 1 are read as the first page.
			if (currentPage < 1) currentPage = 1;
			// The order argument carries its own "order by" keyword, as BuildPageSql needs. With
			// pageSize 20 and currentPage 2 this returns rows 21 to 40, counted from the highest
			// id.
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_log]", string.Empty,"[id]", "order by [id] desc");
			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_log>(reader);
			}
		}
		#endregion
	}
}
