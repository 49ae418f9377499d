/*
 * Reads and writes rows of the lb_comment table through SqliteHelper. Counts and paged reads turn
 * a CommentState flag set into SQL conditions through CreateWhereString. Its one-argument form
 * seeds the text with "1=1", so every appended " and ..." clause stays valid after a bare where.
 * The blog-scoped methods pass an empty seed, so the clauses follow the [blogid] test instead.
 * Inserts and updates leave SQL and parameter building to SqliteHelper, while deletes and
 * single-row reads format the integer key straight into the statement, all run on the provider the
 * caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BeldeRia.Entity;
using BeldeRia.Data;
using System.Data;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// 评论过程的实现
    /// </summary>
    public sealed class SqliteComment : IComment
    {
        #region Count
        /// <summary>
        /// 获得评论数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="state">查询条件</param>
        /// <returns>评论数量</returns>
        public int Count(IDbProvider provider, CommentState state)
        {
            // With state = Show the statement becomes "select count([id]) from [lb_comment] where
            // 1=1 and [isshow]=1"; with none of the four flags set it ends at "where 1=1" and
            // counts every row.
            string sql = "select count([id]) from [lb_comment]";
            sql += " where ";
            sql += this.CreateWhereString(state);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// 获得评论数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="blogID">日志ID</param>
        /// <param name="state">查询条件</param>
        /// <returns>评论数量</returns>
        public int Count(IDbProvider provider, int blogID, CommentState state)
        {
            // The blog filter already supplies the where, so the state clauses are appended with
            // an empty seed; for example blogID 5 with Unread gives "... where [blogid]=5 and
            // [ismailnew]=1".
            string sql = string.Format("select count([id]) from [lb_comment] where [blogid]={0}", blogID);
            sql += this.CreateWhereString(state, string.Empty);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }
        #endregion

        #region Insert
        /// <summary>
        /// 插入评论
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="comment">评论业务实体</param>
        public void Insert(IDbProvider provider, lb_comment comment)
        {
            IDataParameter[] paramters = null;
            // CreateInsertSql builds the statement from the entity and returns the matching
            // parameters through the out argument; both are passed together to ExecuteNonQuery.
            string sql = SqliteHelper.Instance.CreateInsertSql(comment, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新评论信息
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="comment">评论业务实体</param>
        public void Update(IDbProvider provider, lb_comment comment)
        {
            IDataParameter[] paramters = null;
            // Same pattern as Insert, with the update statement and its parameters generated from
            // the entity by the helper.
            string sql = SqliteHelper.Instance.CreateUpdateSql(comment, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除评论
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">评论ID</param>
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_comment] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 删除评论
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="blogID">日志ID</param>
        public void DeleteFromBlogID(IDbProvider provider, int blogID)
        {
            // Removes every comment of that blog in one statement, whatever its show or read
            // state.
            string sql = string.Format("delete from [lb_comment] where [blogid]={0}", blogID);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得评论
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">评论ID</param>
        /// <returns>评论业务实体</returns>
        public lb_comment Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_comment] where [id]={0} order by [id] desc", id);
            // The using block disposes the reader after ConvertToEntity returns, so the entity is
            // built before the reader closes.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_comment>(reader);
            }
        }

        /// <summary>
        /// 获得评论
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="state">查询条件</param>
        /// <returns>评论业务实体列表</returns>
        public IList<lb_comment> Get(IDbProvider provider, int pageSize, int currentPage, CommentState state)
        {
            // Pages are 1-based; zero or negative page numbers are clamped to the first page so
            // the offset never goes negative.
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            // Newest first; the offset is (currentPage - 1) * pageSize, so pageSize 20 and
            // currentPage 2 give "limit 20,20", rows 21 to 40, since SQLite reads "limit a,b" as
            // offset a and count b.
            string sql = string.Format("select * from [lb_comment] where {0} order by [id] desc limit {1},{2}", CreateWhereString(state), (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_comment>(reader);
            }
        }

        /// <summary>
        /// 获得评论
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="blogID">日志ID</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="state">查询条件</param>
        /// <returns>评论业务实体列表</returns>
        public IList<lb_comment> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage, CommentState state)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            // Unlike the unscoped page method this lists a blog's comments oldest first; the state
            // clauses land between the blog test and the order by, each starting with " and".
            string sql = string.Format("select * from [lb_comment] where [blogid]={0} {1} order by [id] asc limit {2},{3}"
                                        , blogID
                                        , this.CreateWhereString(state, string.Empty)
                                        , (currentPage - 1) * pageSize
                                        , pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_comment>(reader);
            }
        }
        #endregion

        #region CreateWhereString
        /// <summary>
        /// 创建查询条件（可传入内部WHERE）
        /// </summary>
        /// <param name="state">查询条件</param>
        /// <param name="innerWhere">自定义查询条件</param>
        /// <returns>创建后的查询条件</returns>
        private string CreateWhereString(CommentState state, string innerWhere)
        {
            // The seed text comes first and each set flag appends one " and" clause, in the fixed
            // order Show, Hide, Read, Unread.
            StringBuilder sb = new StringBuilder(innerWhere);

            // Flags are tested with (state & flag) == flag, so a combined value such as Show |
            // Unread adds both "[isshow]=1" and "[ismailnew]=1".
            if ((state & CommentState.Show) == CommentState.Show)
            {
                sb.Append(" and [isshow]=1");
            }

            if ((state & CommentState.Hide) == CommentState.Hide)
            {
                sb.Append(" and [isshow]=0");
            }

            // Read maps to [ismailnew]=0 and Unread to [ismailnew]=1.
            if ((state & CommentState.Read) == CommentState.Read)
            {
                sb.Append(" and [ismailnew]=0");
            }

            if ((state & CommentState.Unread) == CommentState.Unread)
            {
                sb.Append(" and [ismailnew]=1");
            }

            return sb.ToString();
        }

        /// <summary>
        /// 创建查询条件
        /// </summary>
        /// <param name="state">查询条件</param>
        /// <returns>创建后的查询条件</returns>
        private string CreateWhereString(CommentState state)
        {
            // "1=1" is always true, so it gives the appended " and" clauses something to join to
            // after the caller's bare "where".
            return this.CreateWhereString(state, "1=1");
        } 
        #endregion
    }
}
