/*
 * Stores and reads lb_friendlink rows for a given IDbProvider through SqliteHelper.Instance. Lists
 * are unpaged and sorted by the [order] column in ascending order. The filtered list takes its
 * condition from the text that the FriendLinkState value's CreateSqlServerWhere returns, placed
 * after the where keyword. Inserts and updates use the helper's generated SQL with its parameter
 * array, and deletes and single reads format the integer id into the statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using System.Data;
using System.Data.SQLite;

namespace BeldeRia.Data.Sqlite
{
    public class SqliteFrindLink:IFriendLink
    {
        #region IFriendLink成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_friendlink]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_friendlink link)
        {
            IDataParameter[] ipf=null;
            // ipf receives the parameters for the generated insert, and ExecuteNonQuery needs both
            // the text and the array.
            string sql=SqliteHelper.Instance.CreateInsertSql(link,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Update(IDbProvider provider, lb_friendlink link)
        {
            IDataParameter[] ipf=null;
            string sql=SqliteHelper.Instance.CreateUpdateSql(link,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_friendlink] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_friendlink Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_friendlink] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // The entity is read inside the using block, while the reader is still open.
                return SqliteHelper.Instance.ConvertToEntity<lb_friendlink>(reader);
            }
        }

        public IList<lb_friendlink> Get(IDbProvider provider)
        {
            // Links with equal [order] values have no further sort key, so their order relative to
            // each other is left to SQLite.
            string sql = "select * from [lb_friendlink] order by [order] asc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_friendlink>(reader);
            }
        }

        public IList<lb_friendlink> Get(IDbProvider provider, FriendLinkState selectState)
        {
            // The text from CreateSqlServerWhere is inserted verbatim after 'where', so it must be
            // a complete condition on lb_friendlink columns.
            string sql = string.Format("select * from [lb_friendlink] where {0} order by [order] asc", selectState.CreateSqlServerWhere());
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_friendlink>(reader);
            }
        }

        #endregion
    }
}
