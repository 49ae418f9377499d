/*
 * Reads and writes rows of the lb_userinfo table, addressed either by the row's own [id] or by the
 * owning user's [userid]. Inserts and updates use SQL and parameters that SqliteHelper generates
 * from the entity. Deletes and reads format the integer key into fixed statements and run them on
 * the caller's provider.
 */
using System.Linq;
using System.Data;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// 用户资料的实现
    /// </summary>
    public sealed class SqliteUserInfo : IUserInfo
    {
        #region Insert
        /// <summary>
        /// 插入用户资料
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="info">用户资料业务实体</param>
        public void Insert(IDbProvider provider, lb_userinfo info)
        {
            IDataParameter[] paramters = null;
            // The helper builds the insert and returns its parameters through the out argument for
            // ExecuteNonQuery.
            string sql = SqliteHelper.Instance.CreateInsertSql(info, out paramters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paramters);
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新用户资料
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="info">用户资料业务实体</param>
        public void Update(IDbProvider provider, lb_userinfo info)
        {
            IDataParameter[] paramters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(info, out paramters);
            SqliteHelper.Instance.ExecuteScalar(provider, sql, paramters);
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除用户资料
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">用户资料ID</param>
        public void Delete(IDbProvider provider, int id)
        {
            // Deletes by the profile row's own id, not by the user's id.
            string sql = string.Format("delete from [lb_userinfo] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// 删除用户资料
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="userid">用户ID</param>
        public void DeleteFromUserID(IDbProvider provider, int userid)
        {
            // Removes every profile row whose [userid] matches, however many there are.
            string sql = string.Format("delete from [lb_userinfo] where [userid]={0}", userid);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得用户资料
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="id">id</param>
        /// <returns>用户资料业务实体</returns>
        public lb_userinfo Get(IDbProvider provider, int id)
        {
            // The reader is disposed by the using block once ConvertToEntity has built the entity.
            string sql = string.Format("select * from [lb_userinfo] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
            }
        }

        /// <summary>
        /// 获得用户资料
        /// </summary>
        /// <param name="provider">数据库提供者</param>
        /// <param name="userid">用户ID</param>
        /// <returns>用户资料业务实体</returns>
        public lb_userinfo GetFromUserID(IDbProvider provider, int userid)
        {
            // Looks up by the owning user's id rather than the profile's own id.
            string sql = string.Format("select * from [lb_userinfo] where [userid]={0}", userid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
            }
        }
        #endregion
    }
}
