/*
 * Stores and reads uploaded-file records in lb_file through SqliteHelper.Instance. Insert and
 * Update hand the entity to the helper to build parameterized statements. Count, Delete, Get by id
 * and paged Get format their numbers into the SQL and map each reader back to lb_file entities
 * inside a using block.
 */
using System;
using System.Data;
using System.Collections.Generic;

using BeldeRia.Entity;
using BeldeRia.Entity.Reflection;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库上传文件操作提供者
    /// </summary>
    public sealed class SqliteFile : IFile 
    {

        /// <summary>
        /// 得到上传文件的数量
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <returns>数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_file]";
            // Counts the ids across the whole table; an empty table yields 0, which is then
            // narrowed to int.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// 插入一条上传文件记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="file">File实体</param>
        public void Insert(IDbProvider provider, lb_file file)
        {
            IDataParameter[] paras = null;
            // Auto-increment columns are skipped when the insert text is built, so the stored id
            // comes from the database.
            string sql = SqliteHelper.Instance.CreateInsertSql(file, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 更新上传文件记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="file">File实体</param>
        public void Update(IDbProvider provider, lb_file file)
        {
            IDataParameter[] paras = null;
            // The where clause uses the entity's primary-key value, so an entity with an id that
            // is not in the table changes nothing.
            string sql = SqliteHelper.Instance.CreateUpdateSql(file, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 删除一条上传文件记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="id">上传文件记录编号</param>
        public void Delete(IDbProvider provider, int id)
        {
            // Deleting an id that does not exist affects no rows and raises no error.
            string sql = string.Format("delete from [lb_file] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 根据ID得到一条上传文件记录实体
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="id">上传文件记录编号</param>
        /// <returns>File实体</returns>
        public lb_file Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_file] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // Returns null when no row matches, because ConvertToEntity only reads the first
                // row when there is one.
                return SqliteHelper.Instance.ConvertToEntity<lb_file>(reader);
            }
        }

        /// <summary>
        /// 根据页面容量及页码获取上传文件记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="pageSize">量</param>
        /// <param name="currentPage">页面</param>
        /// <returns>上传文件记录集合</returns>
        public IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // A page number below 1 is clamped to 1, so the offset computed below is never
            // negative.
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            // Example: pageSize 20 and currentPage 2 give "limit 20,20", which is the second block
            // of 20 rows in descending id order.
            string sql = string.Format(@"select * from [lb_file] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_file>(reader);
            }
        }
    }
}
