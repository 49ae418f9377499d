/*
 * Counts, inserts, updates, deletes and looks up rows of lb_usertype, each method running exactly
 * one statement through the shared SqliteHelper on the caller's IDbProvider. Insert and update
 * take their SQL text and parameters from the entity's column metadata. Delete and lookup format
 * the integer id straight into the SQL. Read results are mapped back to lb_usertype objects by the
 * helper, and every reader is disposed inside a using block before the method returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Data.Sqlite {
    /// <summary>
    /// 用户类型接口实现
    /// </summary>
    public sealed class SqliteUserType : IUserType {
        #region IUserType 成员
        /// <summary>
        /// 计算用户类型数
        /// </summary>
        public int Count(IDbProvider provider) {
            string sql = "select count([id]) from [lb_usertype]";
            // ExecuteScalar hands back the count boxed as an object, so Convert.ToInt32 narrows
            // it; an empty table still yields one row with 0.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }
        /// <summary>
        /// 插入用户类型
        /// </summary>
        /// <param name="type">用户类型实体</param>
        public void Insert(IDbProvider provider, lb_usertype type) {
            IDataParameter[] paras = null;

            // CreateInsertSql leaves auto-increment columns out of the statement, so the new id is
            // assigned by the database, not taken from the entity.
            string sql = SqliteHelper.Instance.CreateInsertSql(type, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }
        /// <summary>
        /// 更新用户类型
        /// </summary>
        /// <param name="type">用户类型实体</param>
        public void Update(IDbProvider provider, lb_usertype type) {
            IDataParameter[] paras = null;

            // The generated statement filters on the primary-key column, so the entity's id must
            // already identify an existing row.
            string sql = SqliteHelper.Instance.CreateUpdateSql(type, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }
        /// <summary>
        /// 删除用户类型
        /// </summary>
        /// <param name="id">用户类型ID</param>
        public void Delete(IDbProvider provider, int id) {
            string sql = String.Format("delete from [lb_usertype] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        /// <summary>
        /// 获取用户类型
        /// </summary>
        /// <param name="id">用户类型ID</param>
        public lb_usertype Get(IDbProvider provider, int id) {
            string sql = String.Format("select * from [lb_usertype] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
                // ConvertToEntity reads only the first row and returns the type's default value
                // when no row matches the id.
                return SqliteHelper.Instance.ConvertToEntity<lb_usertype>(reader);
            }
        }
        /// <summary>
        /// 获取全部用户类型
        /// </summary>
        public IList<lb_usertype> Get(IDbProvider provider) {
            string sql = "select * from [lb_usertype] order by [id] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
                // Rows come back in ascending id order; an empty table produces an empty list, not
                // null.
                return SqliteHelper.Instance.ConvertToList<lb_usertype>(reader);
            }
        }
        #endregion
    }
}
