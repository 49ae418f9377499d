/*
 * Reads and writes change-log rows in the lb_log table through the shared SqliteHelper.Instance,
 * which builds the statements, runs them on the caller's IDbProvider command and maps rows back
 * onto lb_log entities. Insert and Update pass the whole entity to the helper, which turns its
 * column metadata into a parameterized statement. Count, deletes, lookups and paging put their int
 * or DateTime values straight into the SQL text. Each read wraps the returned reader in a using
 * block, so the reader is closed before the method returns and the provider's single command can
 * take the next statement.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;

using BeldeRia.Entity;
using BeldeRia.Entity.Reflection;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库变更操作提供者
    /// </summary>
    public sealed class SqliteLog : ILog 
    {
 
        /// <summary>
        /// 获取变更记录总数量
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <returns>数量</returns>
        public int Count(IDbProvider provider)
        {
            // count([id]) gives 0 on an empty table; SQLite returns it as a 64-bit integer, which
            // Convert.ToInt32 narrows to the int this method returns.
            string sql = "select count([id]) from [lb_log]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// 插入一条变更记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="log">Log实体</param>
        public void Insert(IDbProvider provider, lb_log log)
        {
            IDataParameter[] paras = null;
            // CreateInsertSql leaves out auto-increment columns, so an id already set on the
            // entity is ignored and the database assigns one.
            string sql = SqliteHelper.Instance.CreateInsertSql(log, out paras); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 更新一条变更记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="log">Log实体</param>
        public void Update(IDbProvider provider, lb_log log)
        {
            IDataParameter[] paras = null;
            // The generated where clause matches the primary-key value read from the entity, so
            // the entity must carry the id of an existing row; if no row matches, nothing changes
            // and no error is raised.
            string sql = SqliteHelper.Instance.CreateUpdateSql(log, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 删除一条变更记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="id">变更记录编号</param>
        public void Delete(IDbProvider provider, int id)
        {
            // id is an int, so the formatted text is only an optional minus sign and digits.
            string sql = string.Format("delete from [lb_log] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 删除从某一时间段内的变更记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // Both dates enter the SQL as sortable ISO text, independent of the current culture,
            // and are compared with [time] as written; between includes both endpoints.
            string sql = string.Format(CultureInfo.InvariantCulture, "delete from [lb_log] where [time] between '{0:yyyy-MM-dd HH:mm:ss.FFFFFFF}' and '{1:yyyy-MM-dd HH:mm:ss.FFFFFFF}'", startTime, endTime);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 删除某一时间段之前的变更记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="endTime">结束时间</param>
        public void DeleteFromDateTime(IDbProvider provider, DateTime endTime)
        {
            // Strict less-than, so rows whose [time] equals endTime are kept.
            string sql = string.Format(CultureInfo.InvariantCulture, "delete from [lb_log] where [time] < '{0:yyyy-MM-dd HH:mm:ss.FFFFFFF}'", endTime);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 根据ID得到一条变更记录实体
        /// </summary>  
        /// <param name="provider">操作执行者</param>
        /// <param name="id">变更记录编号</param>
        /// <returns>Log实体</returns>
        public lb_log Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_log] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // ConvertToEntity reads only the first row and returns null when no row has this
                // id.
                return SqliteHelper.Instance.ConvertToEntity<lb_log>(reader);
            }
        }

        /// <summary>
        /// 根据页面容量及页码获取变更记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="pageSize">量</param>
        /// <param name="currentPage">页面</param>
        /// <returns>变更记录集合</returns>
        public IList<lb_log> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Pages are 1-based; zero or negative page numbers are treated as the first page.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // The offset skips the earlier pages. Example: pageSize 10 and currentPage 3 give
            // "limit 20,10", which is rows 21 to 30 in descending id order, so the newest entries
            // come first.
            string sql = string.Format(@"select * from [lb_log] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_log>(reader);
            }
        }
    }
}
