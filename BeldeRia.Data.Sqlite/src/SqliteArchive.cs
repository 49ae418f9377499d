/*
 * Stores and reads lb_archive rows, the monthly archive entries, for a given IDbProvider through
 * SqliteHelper.Instance. An archive can be found or removed either by its id or by a year and
 * month pair, and both are formatted into the SQL as integers. Inserts and updates get their SQL
 * and parameters from the helper. The full list comes back unpaged with the highest id first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using System.Data;
using System.Data.SQLite;

namespace BeldeRia.Data.Sqlite
{
    public sealed class SqliteArchive : IArchive
    {
        #region IArchive成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_archive]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_archive archive)
        {
            IDataParameter[] ipf=null;
            // The helper fills ipf with the parameters for the generated insert text, and the two
            // are executed together.
            string sql=SqliteHelper.Instance.CreateInsertSql(archive,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Update(IDbProvider provider, lb_archive archive)
        {
            IDataParameter[] ipf=null;
            string sql=SqliteHelper.Instance.CreateUpdateSql(archive,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_archive] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void Delete(IDbProvider provider, int year, int month)
        {
            // Removes every row that matches both year and month, so any duplicate rows for one
            // month are deleted together.
            string sql = string.Format("delete from [lb_archive] where [year]={0} and [month]={1}", year, month);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }


        public lb_archive Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_archive] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_archive>(reader);
            }
        }

        public lb_archive Get(IDbProvider provider, int year, int month)
        {
            // Matches on both columns. The query sets no order, so if several rows share a year
            // and month, the reader's row order decides what the helper sees first.
            string sql = string.Format("select * from [lb_archive] where [year]={0} and [month]={1}", year, month);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_archive>(reader);
            }
        }

        public IList<lb_archive> Get(IDbProvider provider)
        {
            // Returns every archive with no paging, highest id first.
            string sql = "select * from [lb_archive] order by [id] desc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_archive>(reader);
            }
        }

        #endregion
    }
}
