/*
 * Keeps the site settings in lb_config. Insert and Update go through the helper's parameterised
 * builders, and Get reads back one settings row.
 */
using BeldeRia.Core.Entities;
using System.Data;

namespace BeldeRia.Core.Data.Sqlite
{
    public sealed class SqliteConfig : IConfig
    {
        #region IConfig 成员
        public void Insert(IDbProvider provider, lb_config config)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(config, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Update(IDbProvider provider, lb_config config)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(config, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public lb_config Get(IDbProvider provider)
        {
            // Only the row with the lowest id is read, so if several rows exist, Get ignores the
            // later ones.
            string sql = "select * from [lb_config] order by [id] asc limit 0,1";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_config>(reader);
            }
        }
        #endregion
    }
}
