/*
 * Manages post categories in lb_category through SqliteHelper.Instance. Insert and Update pass the
 * entity to the helper's metadata-driven statement builders. Count, Delete and both Get methods
 * format their SQL directly and map the readers to lb_category entities. Unlike the other tables,
 * categories are read in full rather than by page, sorted by their [order] column.
 */
using System;
using System.Data;
using System.Collections.Generic;

using BeldeRia.Entity;
using BeldeRia.Entity.Reflection;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库日志分类操作提供者
    /// </summary>
    public sealed class SqliteCategory : ICategory
    {
        /// <summary>
        /// 获取总数量
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <returns>数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_category]";
            // Counts all category rows; an empty table yields 0.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// 插入一条类型记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="category">Category实体</param>
        public void Insert(IDbProvider provider, lb_category category)
        {
            IDataParameter[] paras = null;
            // Auto-increment columns are left out of the generated insert, so the database assigns
            // the category id.
            string sql = SqliteHelper.Instance.CreateInsertSql(category, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 更新一条类型记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="category">Category实体</param>
        public void Update(IDbProvider provider, lb_category category)
        {
            IDataParameter[] paras = null;
            // Matches on the entity's primary-key value; an id that is not in the table changes
            // nothing.
            string sql = SqliteHelper.Instance.CreateUpdateSql(category, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 删除一条类型记录
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="id">文章分类记录编号</param>
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_category] where [id]={0}", id);
            // Deleting an id that does not exist affects no rows and raises no error.
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 根据ID得到一条类型记录实体
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <param name="id">文章分类记录编号</param>
        /// <returns>Category实体</returns>
        public lb_category Get(IDbProvider provider, int id)
        {
            string sql = string.Format(@"select * from [lb_category] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // Returns null when the id matches no row.
                return SqliteHelper.Instance.ConvertToEntity<lb_category>(reader);
            }
        }

        /// <summary>
        /// 获取全部类型记录
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <returns>文章分类记录集合</returns>
        public IList<lb_category> Get(IDbProvider provider)
        {
            // The brackets let the column named order be used even though it is an SQL keyword.
            // Sorting is by [order] ascending, and ties go to the higher id first. Example: ids 3
            // and 5 that share order 1 come back as 5, then 3.
            string sql = string.Format(@"select * from [lb_category] order by [order] asc, [id] desc");
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_category>(reader);
            }
        }
    }
}
