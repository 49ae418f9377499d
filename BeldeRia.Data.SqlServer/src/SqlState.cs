/*
 * Reads and writes the [lb_state] table. Insert and update statements and their parameters come
 * from SqlHelper's entity-based generators, and Get reads back a single row.
 */
using System.Data;
using System.Data.SqlClient;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
    public sealed class SqlState : IState
    {
        /// <summary>
        /// Named Inser. It builds the insert and its parameters from the entity and runs them
        /// together.
        /// </summary>
        public void Inser(IDbProvider provider, lb_state state)
        {
            IDataParameter[] paramArray = null;
            string sql = SqlHelper.Instance.CreateInsertSql(state, out paramArray);

            SqlHelper.Instance.ExecuteNonQuery(provider, sql, paramArray);
        }

        public void Update(IDbProvider provider, lb_state state)
        {
            IDataParameter[] paramArray = null;
            string sql = SqlHelper.Instance.CreateUpdateSql(state, out paramArray);

            SqlHelper.Instance.ExecuteNonQuery(provider, sql, paramArray);
        }

        /// <summary>
        /// Only the row with the smallest id is returned, even if the table holds several.
        /// </summary>
        public lb_state Get(IDbProvider provider)
        {
            string sql = "select top 1 * from [lb_state] order by [id] asc";

            using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                return SqlHelper.Instance.ConvertToEntity<lb_state>(reader);
            }
        }
    }
}
