/*
 * Implements the trackback store on SQLite through the shared SqliteHelper instance, each call
 * running on the provider passed in. Besides the whole-table count, delete, lookup and
 * newest-first paging, it offers the same operations narrowed to one post through the blogid
 * column. Inserts and updates build parameterized statements from the lb_track entity; every other
 * query formats its integer arguments straight into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;


namespace BeldeRia.Core.Data.Sqlite
{
    /// <summary>
    /// 引用数据库操作类
    /// </summary>
    public sealed class SqliteTrack : ITrack
    {
        #region ITrack Members

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_track]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider,sql));
        }

        /// <summary>
        /// Counts the trackbacks of one post; a blog id with none gives 0.
        /// </summary>
        public int CountFromBlogID(IDbProvider provider, int blogID)
        {
            string sql = string.Format("select count([id]) from [lb_track] where [blogid]={0}",blogID);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_track track)
        {
            IDataParameter[] para = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(track, out para);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, para);
        }
        public void Update(IDbProvider provider, lb_track track)
        {
            IDataParameter[] para = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(track, out para);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, para);
        }
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_track] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        /// <summary>
        /// Despite its parameter name, id here is a blog id, and every trackback of that post is
        /// removed.
        /// </summary>
        public void DeleteFromBlogID(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_track] where [blogid]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        public lb_track Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_track] where [id]={0}", id);
            using (IDataReader dr = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // The reader stays open only while the entity is built and is disposed on return.
                return SqliteHelper.Instance.ConvertToEntity<lb_track>(dr);
            }
        }
        public IList<lb_track> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1)
                currentPage = 1;
            // Page numbers below 1 become 1. With pageSize 20 and page 2 the query uses "limit
            // 20,20", which returns rows 21 to 40 with the newest id first.
            string sql = string.Format("select * from [lb_track] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader dr = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_track>(dr);
            }
        }

        public IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID)
        {
            // Returns every trackback of the post, unpaged, newest first.
            string sql = string.Format("select * from [lb_track] where [blogid]={0} order by [id] desc", blogID);
            using (IDataReader dr = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_track>(dr);
            }
        }

        public IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage)
        {
            if (currentPage < 1)
                currentPage = 1;
            // blogID fills the first placeholder and the offset and page size fill the next two.
            // For example, blogID 7, pageSize 5 and page 3 give "where [blogid]=7 order by [id]
            // desc limit 10,5".
            string sql = string.Format("select * from [lb_track] where [blogid]={0} order by [id] desc limit {1},{2}", blogID, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader dr = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_track>(dr);
            }
        }
        #endregion
    }
}
