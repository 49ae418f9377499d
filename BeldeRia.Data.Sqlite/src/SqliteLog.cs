/*
 * Manages lb_log entries: it counts them, inserts and updates them through the helper's parameter
 * builders, deletes them by id or by time, fetches one by id and pages through them newest first.
 * Every statement runs through SqliteHelper.Instance with the caller's provider.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Entity;
using System.Data.SQLite;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite Log 类
    /// </summary>
    public sealed class SqliteLog : ILog
    {
        #region ILog 成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_log]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_log log)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(log, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Update(IDbProvider provider, lb_log log)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(log, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_log] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // between includes both ends, so entries at exactly startTime or endTime are deleted
            // too.
            string sql = "delete from [lb_log] where [time] between @startTime and @endTime";
            IDataParameter[] p = new IDataParameter[] { new SQLiteParameter("@startTime", startTime), new SQLiteParameter("@endTime", endTime) };
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void DeleteFromDateTime(IDbProvider provider, DateTime endTime)
        {
            // Only entries strictly before endTime are removed, so an entry at exactly endTime
            // stays.
            string sql = "delete from [lb_log] where [time] < @endTime";
            IDataParameter[] p = new IDataParameter[] { new SQLiteParameter("@endTime", endTime) };
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public lb_log Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_log] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_log>(reader);
            }
        }

        public IList<lb_log> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Page numbers below 1 are treated as page 1.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // Newest id comes first. For example, pageSize 20 and page 2 give limit 20,20, which
            // returns entries 21 to 40.
            string sql = string.Format("select * from [lb_log] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_log>(reader);
            }
        }
        #endregion
    }
}
