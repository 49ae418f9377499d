/*
 * Saves and loads the site state kept in lb_state, treating the row with the lowest id as the
 * current state. Insert and update build their statements from entity metadata through
 * SqliteHelper, and Get maps that one row back to an lb_state.
 */
using System.Linq;
using System.Data;

using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Data.Sqlite {
    /// <summary>
    /// 状态信息接口实现
    /// </summary>
    public sealed class SqliteState : IState {
        #region IState 成员
        /// <summary>
        /// 插入状态信息
        /// </summary>
        /// <param name="state">状态信息实体</param>
        public void Inser(IDbProvider provider, lb_state state) {
            IDataParameter[] paras = null;

            // Auto-increment columns are left out, so the database assigns the state row's id.
            string sql = SqliteHelper.Instance.CreateInsertSql(state, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }
        /// <summary>
        /// 更新状态信息
        /// </summary>
        /// <param name="state">状态信息实体</param>
        public void Update(IDbProvider provider, lb_state state) {
            IDataParameter[] paras = null;

            // The where clause uses the entity's primary key, so the key must match the stored
            // row.
            string sql = SqliteHelper.Instance.CreateUpdateSql(state, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }
        /// <summary>
        /// 获取状态信息
        /// </summary>
        /// <returns>状态实体</returns>
        public lb_state Get(IDbProvider provider) {
            // With ascending id and limit 1, the oldest row is returned if several exist; an empty
            // table gives the type's default value.
            string sql = "select * from [lb_state] order by [id] asc limit 1";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql)) {
                return SqliteHelper.Instance.ConvertToEntity<lb_state>(reader);
            }
        }
        #endregion
    }
}
