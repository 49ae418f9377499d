/*
 * Stores lb_log entries through SqliteHelper on the caller's IDbProvider. Insert and update use
 * parameterized SQL generated from the entity. Counting, deleting by id or by time, and reading
 * one entry or a page use formatted SQL. Unlike the user and guestbook inserts, Insert does not
 * read back the new row id.
 */
namespace BeldeRia.Core.Data.Sqlite
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;

    using BeldeRia.Core.Entities;

    public sealed class SqliteLog : ILog
    {
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_log]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_log log)
        {
            IDataParameter[] dataparameter = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(log, out dataparameter);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, dataparameter);
        }

        public void Update(IDbProvider provider, lb_log log)
        {
            IDataParameter[] dataparameter = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(log, out dataparameter);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, dataparameter);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_log] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // BETWEEN includes both ends. Each DateTime is written into a quoted literal in
            // invariant ISO text form, so matching depends on [time] being stored in
            // text that compares the same way.
            string sql = string.Format(CultureInfo.InvariantCulture, "delete from [lb_log] where [time] between '{0:yyyy-MM-dd HH:mm:ss.FFFFFFF}' and '{1:yyyy-MM-dd HH:mm:ss.FFFFFFF}'", startTime, endTime);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromDateTime(IDbProvider provider, DateTime endTime)
        {
            // The comparison is strict, so an entry stamped exactly at endTime is kept.
            string sql = string.Format(CultureInfo.InvariantCulture, "delete from [lb_log] where [time] < '{0:yyyy-MM-dd HH:mm:ss.FFFFFFF}'", endTime);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_log Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_log] where [id]={0}", id);
            // Returns whatever ConvertToEntity yields for the first row; the reader is disposed
            // once mapping returns.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToEntity<lb_log>(reader);
        }

        public IList<lb_log> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // Page 1 with pageSize 20 gives limit 0,20. Page numbers below 1 are first raised to
            // 1.
            string sql = string.Format("select * from [lb_log] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_log>(reader);
        }
    }
}
