/*
 * Reads and writes rows of the lb_friendlink table. Inserts and updates go through SQL and
 * parameters generated by SqliteHelper, while deletes and single-row reads format the integer id
 * into the statement. Both list reads return links sorted by their [order] column ascending, and
 * the filtered read takes its condition text from the FriendLinkState passed in.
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
    /// 友情连接过程的实现
    /// </summary>
    public class SqliteFrindLink : IFriendLink
    {
        #region Count
        /// <summary>
        /// 获得友情连接数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>友情连接数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_friendlink]";
            // Counts every link with no filter applied.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }
        #endregion

        #region Insert
        /// <summary>
        /// 插入友情连接
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="link">友情连接业务实体</param>
        public void Insert(IDbProvider provider, lb_friendlink link)
        {
            IDataParameter[] paramters = null;
            // The helper builds the insert from the entity and returns its parameters through the
            // out argument for ExecuteNonQuery.
            string sql = SqliteHelper.Instance.CreateInsertSql(link, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新友情连接
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="link">友情连接业务实体</param>
        public void Update(IDbProvider provider, lb_friendlink link)
        {
            IDataParameter[] paramters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(link, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除友情连接
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">友情连接ID</param>
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_friendlink] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得友情连接
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">友情连接ID</param>
        /// <returns>友情连接业务实体</returns>
        public lb_friendlink Get(IDbProvider provider, int id)
        {
            // Looks up by id; the using block disposes the reader once ConvertToEntity has built
            // the result.
            string sql = string.Format("select * from [lb_friendlink] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_friendlink>(reader);
            }
        }

        /// <summary>
        /// 获得友情连接
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>友情连接业务实体列表</returns>
        public IList<lb_friendlink> Get(IDbProvider provider)
        {
            // [order] is bracketed because ORDER is an SQL keyword; SQLite accepts square brackets
            // as identifier quotes.
            string sql = "select * from [lb_friendlink] order by [order] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_friendlink>(reader);
            }
        }

        /// <summary>
        /// 获得友情连接
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="selectState">查询条件</param>
        /// <returns>友情连接业务实体列表</returns>
        public IList<lb_friendlink> Get(IDbProvider provider, FriendLinkState selectState)
        {
            // The condition comes from selectState.CreateSqlServerWhere() and is placed straight
            // after "where", so it has to be a complete boolean expression on its own, with no
            // leading "and".
            string sql = "select * from [lb_friendlink] where " + selectState.CreateSqlServerWhere() + " order by [order] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_friendlink>(reader);
            }
        } 
        #endregion
    }
}
