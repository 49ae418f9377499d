/*
 * Reads and saves the site-settings row in lb_config through SqliteHelper.Instance. Insert and
 * Update build parameterized statements from the entity's metadata, and Get maps the row with the
 * lowest id.
 */
using System.Data;

using BeldeRia.Entity;
using BeldeRia.Entity.Reflection;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库系统配置操作提供者
    /// </summary>
    public sealed class SqliteConfig : IConfig
    {
        /// <summary>
        /// 插入系统配置
        /// </summary>
        /// <param name="provider">操作执行者</param>
        /// <param name="config">Config实体</param>
        public void Insert(IDbProvider provider, lb_config config)
        {
            IDataParameter[] paras = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(config, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 更新系统配置
        /// </summary>  
        /// <param name="provider">操作执行者</param>
        /// <param name="config">Config实体</param>
        public void Update(IDbProvider provider, lb_config config)
        {
            IDataParameter[] paras = null;
            // Keyed on the entity's primary-key value, so the settings must be fetched with Get,
            // or carry the stored id, before updating.
            string sql = SqliteHelper.Instance.CreateUpdateSql(config, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        /// <summary>
        /// 得到系统配置
        /// </summary> 
        /// <param name="provider">操作执行者</param>
        /// <returns>Config实体</returns>
        public lb_config Get(IDbProvider provider)
        {
            // "limit 0,1" means offset 0 and one row, which here is the lowest id; an empty table
            // makes ConvertToEntity return null.
            string sql = string.Format(@"select * from [lb_config] order by [id] asc limit 0,1");
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_config>(reader);
            }
        }
    }
}
