/*
 * Stores and reads lb_track rows in SQLite for the ITrack contract, passing every statement
 * through SqliteHelper.Instance with the caller's IDbProvider. Each row belongs to a blog through
 * its [blogid] column, so there are per-blog versions of count, delete and read next to the
 * whole-table ones. Insert and Update get SQL text and parameters from the helper, while other
 * methods format integer values into the SQL text. The paged reads turn a 1-based page number into
 * an SQLite limit offset,count clause. No state is kept between calls.
 */
using BeldeRia.Entity;
using System;
using System.Collections.Generic;
using System.Data;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库提供程序[Track].
    /// 此类继承自<see cref="ITrack"/>接口.
    /// </summary>
    public sealed class SqliteTrack : ITrack
    {
        #region ITrack Members

        /// <summary>
        /// 计算出Track的总数.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public int Count(IDbProvider provider)
        {
            string countSql = "select count([id]) from [lb_track]";
            // Convert.ToInt32 turns the scalar into the int the interface returns.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 计算出指定BlogID的引用数.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="blogID"></param>
        /// <returns>指定blogID的引用数.</returns>
        public int CountFromBlogID(IDbProvider provider, int blogID)
        {
            // Counts only rows whose [blogid] equals blogID, so an unknown blog gives 0.
            string countSql = string.Format("select count([id]) from [lb_track] where [blogid]={0}", blogID);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 插入Track.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="track"></param>
        public void Insert(IDbProvider provider, lb_track track)
        {
            IDataParameter[] aryParam = null;
            // The out argument gives back the parameters that match the generated text, and both
            // go to ExecuteNonQuery together.
            string insertSql = SqliteHelper.Instance.CreateInsertSql(track, out aryParam);
            SqliteHelper.Instance.ExecuteNonQuery(provider, insertSql, aryParam);
        }

        /// <summary>
        /// 更新Track.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="track"></param>
        public void Update(IDbProvider provider, lb_track track)
        {
            IDataParameter[] aryParam = null;
            string updateSql = SqliteHelper.Instance.CreateUpdateSql(track, out aryParam);
            // The row that changes is whichever one the helper's generated SQL selects from the
            // entity's values.
            SqliteHelper.Instance.ExecuteNonQuery(provider, updateSql, aryParam);
        }

        /// <summary>
        /// 根据Track的id删除Track.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        public void Delete(IDbProvider provider, int id)
        {
            string deleteSql = string.Format("delete from [lb_track] where [id]={0}", id);
            // An id with no matching row deletes nothing and raises no error.
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据BlogID删除引用.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        public void DeleteFromBlogID(IDbProvider provider, int id)
        {
            // The parameter named id is compared with [blogid], so every track of that blog is
            // removed, not one track.
            string deleteSql = string.Format("delete from [lb_track] where [blogid]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据Track的id获取指定Track.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        /// <returns>指定的Track.</returns>
        public lb_track Get(IDbProvider provider, int id)
        {
            string getSql = string.Format("select * from [lb_track] where [id]={0}", id);
            // The reader is disposed only after ConvertToEntity has returned, because the return
            // expression is evaluated first.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_track>(reader);
            }          
        }

        /// <summary>
        /// 获取持久层里Track的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <returns></returns>
        public IList<lb_track> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Page numbers start at 1; zero or negative values become the first page, so the
            // offset below can't be negative because of currentPage.
            if (currentPage < 1) currentPage = 1;
            // SQLite's limit a,b skips a rows and returns at most b; with pageSize 10 and
            // currentPage 3 the offset is (3-1)*10=20, giving "limit 20,10", the 21st to 30th rows
            // counted from the highest id. pageSize 0 returns an empty list.
            string getSql = string.Format("select * from [lb_track] order by [id] desc limit {0},{1}", ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_track>(reader);
            }          
        }

        /// <summary>
        /// 获取特定BlogID的引用集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="blogID"></param>
        /// <returns>特定BlogID的引用集合.</returns>
        public IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID)
        {
            // Returns all tracks of one blog, highest id first, with no paging.
            string getSql = string.Format("select * from [lb_track] where [blogid]={0} order by [id] desc", blogID);
            using (IDataReader reader=SqliteHelper.Instance.ExecuteDataReader(provider,getSql))
            {
                 return SqliteHelper.Instance.ConvertToList<lb_track>(reader);
            }                 
        }

        /// <summary>
        /// 获取持久层里Track的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="blogID"></param>
        /// <param name="currentPage">当前页.</param>
        /// <returns></returns>
        public IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // Same paging as the whole-table read, with the blogid filter applied before limit:
            // blogID 7, pageSize 5, currentPage 2 gives "where [blogid]=7 ... limit 5,5", that
            // blog's sixth to tenth tracks.
            string getSql = string.Format("select * from [lb_track] where [blogid]={0} order by [id] desc limit {1},{2}", blogID, ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                // The list is built while the reader is still open, before the using block
                // disposes it.
                return SqliteHelper.Instance.ConvertToList<lb_track>(reader);
            }          
        }
        #endregion
    }
}
