/*
 * Reads and writes lb_userinfo rows in SQLite through the shared SqliteHelper instance, running
 * every statement on the caller's IDbProvider. Insert and Update let the helper build both the SQL
 * text and the parameter array from the entity. Deletes and lookups format their integer key
 * straight into the SQL text. Rows can be addressed either by their own id or by the owning
 * userid.
 */
using System.Linq;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data.Sqlite
{
    using System.Data;
    /// <summary>
    /// sqlite插件
    /// </summary>
    public sealed class SqliteUserInfo : IUserInfo
    {
        public void Insert(IDbProvider provider, lb_userinfo info)
        {
            IDataParameter[] parameters = null;
            // The helper fills parameters through the out argument, so the array passed to the
            // execute call is the one that matches this SQL.
            string sql = SqliteHelper.Instance.CreateInsertSql(info, out parameters);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, parameters);
        }

        public void Update(IDbProvider provider, lb_userinfo info)
        {
            IDataParameter[] parameters = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(info, out parameters);
            SqliteHelper.Instance.ExecuteScalar(provider, sql, parameters);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_userinfo] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromUserID(IDbProvider provider, int userid)
        {
            string sql = string.Format("delete from [lb_userinfo] where [userid]={0}", userid);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_userinfo Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_userinfo] where [id]={0}", id);
            // The using block disposes the reader when the method returns, after ConvertToEntity
            // has read from it.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
        }

        public lb_userinfo GetFromUserID(IDbProvider provider, int userid)
        {
            string sql = string.Format("select * from [lb_userinfo] where [userid]={0}", userid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToEntity<lb_userinfo>(reader);
        }
    }
}
