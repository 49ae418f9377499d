/*
 * Reads and changes rows of the lb_comment table for a given IDbProvider, passing every statement
 * to SqliteHelper.Instance to run it and to map readers to lb_comment objects. Counts and paged
 * lists filter by a CommentState bit set, which CreateWhereString turns into extra tests on the
 * [isshow] and [ismailnew] columns. Inserts and updates get their SQL and parameters from the
 * helper, while deletes and lookups format integer ids straight into the statement text. Page
 * numbers start at 1, and lists come newest first, except the per-post list, which runs oldest
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BeldeRia.Core.Entities;
using System.Data;
using System.Data.SQLite;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Data.Sqlite
{
    public sealed class SqliteComment : IComment
    {
        #region IComment成员

        public int Count(IDbProvider provider, CommentState state)
        {
            // The where keyword is added here, and the one-argument CreateWhereString starts its
            // text with 1=1 so that each ' and ' clause has something to follow. With no flags set
            // the query becomes 'where 1=1' and counts every comment.
            string sql = "select count([id]) from [lb_comment]";
            sql+=" where ";
            sql += CreateWhereString(state);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int Count(IDbProvider provider, int blogID, CommentState state)
        {
            string sql = string.Format("select count([id]) from [lb_comment] where [blogid]={0}", blogID);
            // An empty inner condition makes the state tests follow the blogid test directly:
            // blogID 4 with MailNew gives '... where [blogid]=4 and [ismailnew]=1'.
            sql += CreateWhereString(state, string.Empty);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_comment comment)
        {
            IDataParameter[] ipf = null;
            // The helper returns the insert text and fills ipf with the matching parameters, so
            // both must go to the same ExecuteNonQuery call.
            string sql = SqliteHelper.Instance.CreateInsertSql(comment, out ipf); 
           SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Update(IDbProvider provider, lb_comment comment)
        {
            IDataParameter[] ipf = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(comment, out ipf); 

            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_comment] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromBlogID(IDbProvider provider, int blogID)
        {
            string sql = string.Format("delete from [lb_comment] where [blogid]={0}", blogID);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }


        public lb_comment Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_comment] where [id]={0} order by [id] desc", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // The using block disposes the reader when it ends, so the entity is built while
                // the reader is still open.
                return SqliteHelper.Instance.ConvertToEntity<lb_comment>(reader);
            }
        }

        public IList<lb_comment> Get(IDbProvider provider, int pageSize, int currentPage, CommentState state)
        {
            // A page number below 1 is treated as the first page. The offset is (currentPage - 1)
            // * pageSize, so page 3 with pageSize 10 gives 'limit 20,10', which is rows 21 to 30
            // of the newest-first order.
            if (currentPage < 1) currentPage = 1;
            string sql = string.Format("select * from [lb_comment] where {0} order by [id] desc limit {1},{2}", CreateWhereString(state),
                (currentPage - 1) * pageSize,
                pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_comment>(reader);
            }
        }

        public IList<lb_comment> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage, CommentState state)
        {
            if (currentPage < 1) currentPage = 1;
            // The state text follows the blogid test with no 'and' of its own, because
            // CreateWhereString supplies it. Comments of one post are listed oldest first.
            string sql = string.Format("select * from [lb_comment] where [blogid]={0} {1} order by [id] asc limit {2},{3}", blogID, CreateWhereString(state, string.Empty),
                (currentPage - 1) * pageSize,
                pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_comment>(reader);
            }
        }

        #endregion

        /// <summary>
        /// 创建where语句.
        /// </summary>
        /// <param name="state">筛选的评论的类型.</param>
        /// <param name="innerWhere">内置的where语句,定位table的索引.</param>
        private string CreateWhereString(CommentState state, string innerWhere)
        {
            // Each flag present in state adds one ' and ' clause after innerWhere, and the clauses
            // combine by AND. Show together with NotShow therefore asks for [isshow]=1 and
            // [isshow]=0 at once and matches no row.
            StringBuilder result = new StringBuilder(innerWhere);
            if ((CommentState.Show & state)
                == CommentState.Show)
            {
                result.Append(" and ");
                result.Append("[isshow]=1");
            }

            if ((CommentState.NotShow & state)
                == CommentState.NotShow)
            {
                result.Append(" and ");
                result.Append("[isshow]=0");
            }

            if ((CommentState.NotMailNew & state)
                == CommentState.NotMailNew)
            {
                result.Append(" and ");
                result.Append("[ismailnew]=0");
            }

            
            if ((CommentState.MailNew & state)
                == CommentState.MailNew)
            {
                result.Append(" and ");
                result.Append("[ismailnew]=1");
            }

            return result.ToString();
        }

        /// <summary>
        /// 创建where语句.
        /// </summary>
        /// <param name="state">筛选的评论的类型.</param>
        private string CreateWhereString(CommentState state)
        {
            // The 1=1 base lets callers write 'where' followed by this text even when no flag adds
            // a clause.
            return CreateWhereString(state, "1=1");
        }
    }
}
