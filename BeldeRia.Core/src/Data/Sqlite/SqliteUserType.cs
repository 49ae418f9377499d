/*
 * Provides access to the lb_usertype table in SQLite through SqliteHelper, with each call running
 * on the caller's IDbProvider. Writes let the helper generate SQL and parameters from the entity.
 * Deletes and single-row reads format the integer id into the SQL, and the list read returns every
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data.Sqlite
{
    using System.Data;
    /// <summary>
    /// sqlite插件
    /// </summary>
    public sealed class SqliteUserType : IUserType
    {
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_usertype]";
            // Convert.ToInt32 turns the returned scalar object into an int whatever numeric type
            // it comes back as; an empty table gives 0.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_usertype type)
        {
            IDataParameter[] parameters = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(type, out parameters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
        }

        public void Update(IDbProvider provider, lb_usertype type)
        {
            IDataParameter[] parameters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(type, out parameters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_usertype] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_usertype Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_usertype] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToEntity<lb_usertype>(reader);
        }

        public IList<lb_usertype> Get(IDbProvider provider)
        {
            // Ordered by ascending id, so ids 1, 2 and 3 come back in that order regardless of how
            // they are stored.
            string sql = "select * from [lb_usertype] order by [id] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_usertype>(reader);
        }
    }
}
