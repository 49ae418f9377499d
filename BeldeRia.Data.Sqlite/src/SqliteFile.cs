/*
 * Stores and reads lb_file rows, the records of uploaded files, for a given IDbProvider through
 * SqliteHelper.Instance. Inserts and updates use the helper's generated SQL and parameters, while
 * deletes and single reads format the integer id into the statement. The list is paged with page
 * numbers starting at 1, newest id first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using System.Data;
using System.Data.SQLite;

namespace BeldeRia.Data.Sqlite
{
    public sealed class SqliteFile : IFile
    {
        #region IFile成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_file]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_file file)
        {
            IDataParameter[] ipf=null;
            // The helper builds the insert text and fills ipf, and both are passed to
            // ExecuteNonQuery together.
            string sql=SqliteHelper.Instance.CreateInsertSql(file,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Update(IDbProvider provider, lb_file file)
        {
            IDataParameter[] ipf=null;
            string sql=SqliteHelper.Instance.CreateUpdateSql(file,out ipf); 
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Delete(IDbProvider provider, int id)
        {
            // Only the matching row in lb_file is deleted here.
            string sql = string.Format("delete from [lb_file] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_file Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_file] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_file>(reader);
            }
        }

        public IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // A page number below 1 becomes 1. With pageSize 20, page 1 gives 'limit 0,20' and
            // page 4 gives 'limit 60,20'.
            if (currentPage < 1) currentPage = 1;
            string sql = string.Format("select * from [lb_file] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize,
                pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_file>(reader);
            }
        }

        #endregion
    }
}
