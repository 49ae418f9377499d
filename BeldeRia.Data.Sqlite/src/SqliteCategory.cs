/*
 * Reads and changes rows of lb_category for a given IDbProvider through SqliteHelper.Instance.
 * Inserts and updates use the helper's generated SQL and parameter array, while deletes and single
 * reads format the integer id into the statement. Reads map the reader to lb_category objects, and
 * the full list comes back unpaged in display order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using System.Data;
using System.Data.SQLite;

namespace BeldeRia.Data.Sqlite
{
    public sealed class SqliteCategory : ICategory
    {
        #region ICategory成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_category]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_category category)
        {
            IDataParameter[] ipf=null;
            // The helper fills ipf, and it must be passed together with the SQL it belongs to.
            string sql=SqliteHelper.Instance.CreateInsertSql(category,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Update(IDbProvider provider, lb_category category)
        {
            IDataParameter[] ipf=null;
            string sql=SqliteHelper.Instance.CreateUpdateSql(category,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_category] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_category Get(IDbProvider provider,int id)
        {
            string sql = string.Format("select * from [lb_category] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // The entity is built inside the using block, before the reader is disposed.
                return SqliteHelper.Instance.ConvertToEntity<lb_category>(reader);
            }
        }

        public IList<lb_category> Get(IDbProvider provider)
        {
            // Sorts by [order] first and breaks ties with the larger id first, so two categories
            // with order 1 and ids 5 and 8 come out as 8, then 5.
            string sql = "select * from [lb_category] order by [order] asc, [id] desc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_category>(reader);
            }
        }

        #endregion
    }
}
