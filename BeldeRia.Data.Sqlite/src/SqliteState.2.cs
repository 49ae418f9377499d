/*
 * Loads and saves the system-state row in lb_state through SqliteHelper.Instance. Inser and Update
 * build parameterized statements from the entity's column metadata, and Get reads back the row
 * with the lowest id.
 */
using System.Data;

using BeldeRia.Entity;
using BeldeRia.Entity.Reflection;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库系统状态操作提供者
    /// </summary>
    public sealed class SqliteState : IState
    {
        /// <summary>
        /// 插入系统状态
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="state">SystemState实体</param>
        public void Inser(IDbProvider provider, lb_state state)
        {
            IDataParameter[] paras = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(state, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="state">SystemState实体</param>
        public void Update(IDbProvider provider, lb_state state)
        {
            // The update is keyed on the entity's primary-key value, so the state must first be
            // read with Get, or carry the stored id, before it is changed.
            IDataParameter[] paras = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(state, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 得到系统状态
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <returns>SystemState实体</returns>
        public lb_state Get(IDbProvider provider)
        {
            // Ascending id with limit 1 picks the oldest row when several exist; an empty table
            // makes ConvertToEntity return null.
            string sql = string.Format(@"select * from [lb_state] order by [id] asc limit 1");
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_state>(reader);
            }
        }
    }
}
