/*
 * Reads and writes user profile rows in lb_userinfo, addressed either by the row's own id or by
 * the owning user's userid. Every call passes the caller's IDbProvider to the SqliteHelper
 * singleton, which reuses that provider's single command object, so calls on one provider run one
 * after another. Insert and update build their SQL and parameters from the entity's column
 * attributes. The other methods format the integer key directly into the statement.
 */
using System;
using System.Linq;
using System.Data;

using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Data.Sqlite {
    /// <summary>
    /// 用户信息接口实现
    /// </summary>
    public sealed class SqliteUserInfo : IUserInfo {
        #region IUserInfo 成员
        /// <summary>
        /// 插入用户信息
        /// </summary>
        /// <param name="info">用户信息实体</param>
        public void Insert(IDbProvider provider, lb_userinfo info) {
            IDataParameter[] paras = null;

            // Auto-increment columns are skipped by CreateInsertSql, so the row's id comes from
            // the database.
            string sql = SqliteHelper.Instance.CreateInsertSql(info, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }
        /// <summary>
        /// 更新用户信息
        /// </summary>
        /// <param name="info">用户信息实体</param>
        public void Update(IDbProvider provider, lb_userinfo info) {
            IDataParameter[] paras = null;

            // The primary-key column ends up in the where clause, so the entity's key must be set
            // for the intended row to change; the statement runs even though its scalar result is
            // discarded.
            string sql = SqliteHelper.Instance.CreateUpdateSql(info, out paras);
            SqliteHelper.Instance.ExecuteScalar(provider, sql, paras);
        }
        /// <summary>
        /// 删除用户信息
        /// </summary>
        /// <param name="id">用户信息ID</param>
        public void Delete(IDbProvider provider, int id) {
            string sql = String.Format("delete from [lb_userinfo] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        /// <summary>
        /// 通过用户ID删除用户信息
        /// </summary>
        /// <param name="userid">用户ID</param>
        public void DeleteFromUserID(IDbProvider provider, int userid) {
            // Removes every profile row whose userid matches, which may be more than one; a userid
            // with no profile deletes nothing.
            string sql = String.Format("delete from [lb_userinfo] where [userid]={0}", userid);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="id">用户信息ID</param>
        /// <returns>用户信息实体</returns>
        public lb_userinfo Get(IDbProvider provider, int id) {
            string sql = String.Format("select * from [lb_userinfo] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
                // Returns the type's default value when no row has this id.
                return SqliteHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
            }
        }
        /// <summary>
        /// 通过用户ID获取用户信息
        /// </summary>
        /// <param name="userid">用户ID</param>
        public lb_userinfo GetFromUserID(IDbProvider provider, int userid) {
            string sql = String.Format("select * from [lb_userinfo] where [userid]={0}", userid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
                // If several profiles share the userid, only the first row the reader yields is
                // mapped; when none exists the default value is returned.
                return SqliteHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
            }
        }
        #endregion
    }
}
