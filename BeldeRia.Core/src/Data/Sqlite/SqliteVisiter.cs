/*
 * Records and queries visitor log rows in lb_visiter. It counts rows, inserts them, deletes them
 * by id or by a posttime range, fetches a single row and pages through them newest first. Each
 * method runs one statement through the SqliteHelper singleton on the caller's provider. Only the
 * time-range delete binds its values as parameters; the others format integers into the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Data.Sqlite {
    /// <summary>
    /// 访问日志接口
    /// </summary>
    public sealed class SqliteVisiter : IVisiter {
        #region IVisiter 成员
        /// <summary>
        /// 获取访问日志数
        /// </summary>
        public int Count(IDbProvider provider) {
            string sql = "select count([id]) from [lb_visiter]";
            // An empty log yields 0, since count always returns a single row.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }
        /// <summary>
        /// 插入访问日志
        /// </summary>
        /// <param name="visiter">访问日志实体</param>
        public void Insert(IDbProvider provider, lb_visiter visiter) {
            IDataParameter[] paras = null;

            // The entry's id is assigned by the database, because auto-increment columns are
            // skipped in the insert.
            string sql = SqliteHelper.Instance.CreateInsertSql(visiter, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }
        /// <summary>
        /// 删除访问日志
        /// </summary>
        /// <param name="id">访问日志ID</param>
        public void Delete(IDbProvider provider, int id) {
            string sql = String.Format("delete from [lb_visiter] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        /// <summary>
        /// 删除访问日志
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public void Delete(IDbProvider provider, DateTime startTime, DateTime endTime) {
            // between is inclusive at both ends, so entries stamped exactly at startTime or
            // endTime are deleted too; a startTime later than endTime matches nothing.
            string sql = "delete from [lb_visiter] where [posttime] between @startTime and @endTime";
            // Both bounds are bound as DateTime parameters, so they are compared in the SQLite
            // provider's DateTime storage format.
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql,
                SqliteHelper.Instance.CreateParameter("@startTime", DataType.DateTime, startTime),
                SqliteHelper.Instance.CreateParameter("@endTime", DataType.DateTime, endTime));
        }
        /// <summary>
        /// 获取访问日志
        /// </summary>
        /// <param name="id">访问日志ID</param>
        /// <returns>访问日志实体</returns>
        public lb_visiter Get(IDbProvider provider, int id) {
            string sql = String.Format("select * from [lb_visiter] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
                // Returns the type's default value when no log entry has this id.
                return SqliteHelper.Instance.ConvertToEntity<lb_visiter>(reader);
            }
        }
        /// <summary>
        /// 获取分页访问日志
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <returns>访问日志实体列表</returns>
        public IList<lb_visiter> Get(IDbProvider provider, int pageSize, int currentPage) {
            // Pages below 1 become page 1. With pageSize 20, page 2 gives "limit 20,20", which is
            // the 21st to 40th newest entries; a page beyond the end is an empty list.
            if (currentPage < 1) currentPage = 1;
            string sql = String.Format("select * from [lb_visiter] order by [id] desc limit {0},{1}",
                (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
                return SqliteHelper.Instance.ConvertToList<lb_visiter>(reader);
            }
        }
        #endregion
    }
}
