/*
 * Reads and writes rows of the lb_usertype table. Inserts and updates let SqliteHelper build the
 * statement and its parameters from the entity. Count, delete and the two reads use fixed
 * statements with any integer id formatted in. The list read returns every type sorted by id
 * ascending, with no paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// 用户类型实现
    /// </summary>
    public sealed class SqliteUserType : IUserType
    {
        #region Count
        /// <summary>
        /// 获得用户类型数量
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>用户类型数量</returns>
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_usertype]";
            // Counts every row; Convert.ToInt32 turns the returned scalar into an int.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }
        #endregion

        #region Insert
        /// <summary>
        /// 插入用户类型
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="type">用户类型业务实体</param>
        public void Insert(IDbProvider provider, lb_usertype type)
        {
            IDataParameter[] paramters = null;
            // The helper generates the insert and fills the parameters through the out argument;
            // both go to ExecuteNonQuery.
            string sql = SqliteHelper.Instance.CreateInsertSql(type, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新用户类型
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="type">用户类型业务实体</param>
        public void Update(IDbProvider provider, lb_usertype type)
        {
            IDataParameter[] paramters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(type, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除用户类型
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">用户类型id</param>
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_usertype] where [id]={0}", id);
            // Deletes the single type by id.
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得用户类型
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">用户类型id</param>
        /// <returns>用户类型业务实体</returns>
        public lb_usertype Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_usertype] where [id]={0}", id);
            // The using block disposes the reader after ConvertToEntity builds the result.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_usertype>(reader);
            }
        }

        /// <summary>
        /// 获得用户类型
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <returns>用户类型业务实体列表</returns>
        public IList<lb_usertype> Get(IDbProvider provider)
        {
            // Lists all user types with the lowest id first.
            string sql = "select * from [lb_usertype] order by [id] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_usertype>(reader);
            }
        }
        #endregion
    }
}
