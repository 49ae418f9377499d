/*
 * Reads and writes rows of the lb_tag table by id or by name, and pages through tags either newest
 * first or by the [num] column descending. Name lookups and deletes put the name inside a quoted
 * SQL literal, so EscapeText doubles every single quote first, while integer keys and page offsets
 * are formatted in directly. Paging clamps the page number to at least 1 and turns it into an
 * SQLite "limit offset,count" pair. Inserts and updates use SQL and parameters generated by
 * SqliteHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Data;
using BeldeRia.Entity;
using System.Data;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Tag过程的实现
    /// </summary>
    public sealed class SqliteTag : ITag
    {
        #region Count
        /// <summary>
        /// 获得Tag数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>Tag数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_tag]";
            // Counts every tag with no filter.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        } 
        #endregion

        #region Insert
        /// <summary>
        /// 插入Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="tag">Tag业务实体</param>
        public void Insert(IDbProvider provider, lb_tag tag)
        {
            IDataParameter[] paramters = null;
            // The helper builds the insert from the entity and returns its parameters through the
            // out argument.
            string sql = SqliteHelper.Instance.CreateInsertSql(tag, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        } 
        #endregion

        #region Update
        /// <summary>
        /// 更新Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="tag">Tag业务实体</param>
        public void Update(IDbProvider provider, lb_tag tag)
        {
            IDataParameter[] paramters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(tag, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">ID</param>
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_tag] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 删除Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="tagName">Tag的名称</param>
        public void Delete(IDbProvider provider, string tagName)
        {
            // The name is escaped before it goes between single quotes; for example it's becomes
            // it''s, which SQLite reads back as a single quote.
            string sql = string.Format("delete from [lb_tag] where [name]='{0}'", EscapeText(tagName));
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        } 
        #endregion

        #region Get
        /// <summary>
        /// 获得Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">ID</param>
        /// <returns>Tag业务实体</returns>
        public lb_tag Get(IDbProvider provider, int id)
        {
            // Looks up by id; the reader is disposed by the using block after conversion.
            string sql = string.Format("select * from [lb_tag] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_tag>(reader);
            }
        }

        /// <summary>
        /// 获得Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="tagName">Tag名称</param>
        /// <returns>Tag业务实体</returns>
        public lb_tag Get(IDbProvider provider, string tagName)
        {
            // Matches the stored name exactly after the same quote escaping as Delete; under
            // SQLite's default BINARY collation the comparison is case-sensitive unless the column
            // declares another.
            string sql = string.Format("select * from [lb_tag] where [name]='{0}'", EscapeText(tagName));
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_tag>(reader);
            }
        }

        /// <summary>
        /// 获得Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <returns>Tag业务实体列表</returns>
        public IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Page numbers below 1 are clamped to the first page so the offset cannot go negative.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // Newest id first; pageSize 10 and currentPage 3 give "limit 20,10", the 21st to 30th
            // rows.
            string sql = string.Format("select * from [lb_tag] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_tag>(reader);
            }
        }

        /// <summary>
        /// [热门/常用]方式获得Tag
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <returns>Tag业务实体列表</returns>
        public IList<lb_tag> GetOrderByHot(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // Orders by [num] descending so the highest counts come first; rows with equal [num]
            // have no defined order between them.
            string sql = string.Format("select * from [lb_tag] order by [num] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_tag>(reader);
            }
        } 
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="text">原始文本</param>
        /// <returns>转义后的文本</returns>
        private static string EscapeText(string text)
        {
            // Doubling is the SQL rule for a quote inside a quoted literal; a null text is
            // returned as null.
            return text == null ? null : text.Replace("'", "''");
        }
    }
}
