/*
 * Records visitors in lb_visiter through SqliteHelper.Instance: inserting, counting, deleting by
 * id or by a posttime range, and reading one row or a page. Insert builds a parameterized
 * statement from the entity's metadata. The other methods format their int or DateTime values
 * directly into the SQL. There is no update operation, and every reader is closed by a using block
 * once it has been mapped.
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
    /// Sqlite数据库访客操作提供者
    /// </summary>
    public sealed class SqliteVisiter : IVisiter
    {
        /// <summary>
        /// 获取访客数量
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <returns>数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_visiter]";
            // Counts visitor rows; an empty table yields 0, narrowed from SQLite's 64-bit count to
            // int.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// 插入一条访客记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="visiter">Visiter实体</param>
        public void Insert(IDbProvider provider, lb_visiter visiter)
        {
            IDataParameter[] paras = null;
            // The generated insert leaves out auto-increment columns, so the new row's id comes
            // from the database.
            string sql = SqliteHelper.Instance.CreateInsertSql(visiter, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 删除一条访客记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="id">访客记录编号</param>
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_visiter] where [id]={0}", id);
            // Deleting an id that does not exist affects no rows and raises no error.
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 删除一段时间之内的记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public void Delete(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // The range applies to [posttime] and includes both endpoints; both dates are written
            // into the SQL as culture-invariant ISO 8601 text.
            string sql = string.Format("delete from [lb_visiter] where [posttime] between '{0}' and '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture), endTime.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 根据ID获取访客记录实体
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="id">访客记录编号</param>
        /// <returns>Visiter实体</returns>
        public lb_visiter Get(IDbProvider provider, int id)
        {
            string sql = string.Format(@"select * from [lb_visiter] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // ConvertToEntity returns null when the id matches no row.
                return SqliteHelper.Instance.ConvertToEntity<lb_visiter>(reader);
            }
        }

        /// <summary>
        /// 根据页面容量及页码获取访客记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="pageSize">容量</param>
        /// <param name="currentPage">页码</param>
        /// <returns>访客记录集合</returns>
        public IList<lb_visiter> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // A page number below 1 is clamped to 1.
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            // The offset is the number of rows on the earlier pages. Example: pageSize 15 and
            // currentPage 4 give "limit 45,15", newest ids first.
            string sql = string.Format(@"select * from [lb_visiter] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_visiter>(reader);
            }
        }
    }
}
