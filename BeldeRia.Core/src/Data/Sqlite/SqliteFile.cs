/*
 * Implements the uploaded-file store on SQLite through the shared SqliteHelper instance, each call
 * running on the IDbProvider passed in. Insert and Update turn an lb_file into a parameterized
 * statement. Delete and the id lookup format the integer id straight into the SQL text. Reads
 * convert rows of lb_file into entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data.Sqlite
{
    /// <summary>
    /// 文件数据库操作类
    /// </summary>
    public sealed class SqliteFile : IFile
    {
        #region IFile Members

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_file]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider,sql));
        }
        public void Insert(IDbProvider provider, lb_file file)
        {
            IDataParameter[] para = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(file, out para);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, para);
        }
        public void Update(IDbProvider provider, lb_file file)
        {
            IDataParameter[] para = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(file, out para);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, para);
        }
        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_file] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }
        public lb_file Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_file] where [id]={0}", id);
            // The reader is disposed as soon as the entity is built, so the returned object does
            // not depend on an open reader.
            using (IDataReader dr = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_file>(dr);
            }
        }
        public IList<lb_file> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1)
                currentPage = 1;
            // Pages count from 1, and anything below is clamped to 1. With pageSize 10 and page 3
            // the query uses "limit 20,10", which returns the 21st to 30th newest files by id.
            string sql = string.Format("select * from [lb_file] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader dr = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_file>(dr);
            }
        }
        #endregion
    }
}
