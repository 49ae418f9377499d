/*
 * Stores and reads lb_archive rows in SQLite for the IArchive contract; each method builds one SQL
 * statement and runs it through the shared SqliteHelper.Instance with the caller's IDbProvider.
 * Insert and Update get both their SQL text and their parameter array from one helper call.
 * Counts, deletes and lookups instead format their integer keys straight into the SQL text.
 * Readers are opened in using blocks and turned into entities inside them. The class keeps no
 * state, so its methods can be called in any order.
 */
using BeldeRia.Entity;
using System;
using System.Collections.Generic;
using System.Data;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库提供程序[Archive].
    /// 此类继承自<see cref="IArchive"/>接口.
    /// </summary>
    public sealed class SqliteArchive : IArchive
    {
        #region IArchive Members

        /// <summary>
        /// 计算出Archive的总数.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public int Count(IDbProvider provider)
        {
            // count([id]) skips rows whose id is null; Convert.ToInt32 turns the returned scalar
            // into an int and throws OverflowException if it exceeds Int32.MaxValue.
            string countSql = "select count([id]) from [lb_archive]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 插入Archive.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="archive"></param>
        public void Insert(IDbProvider provider, lb_archive archive)
        {
            IDataParameter[] aryParam = null;
            // The helper sets aryParam through the out argument while it builds the text, so its
            // initial null is replaced and the two results must be passed together to
            // ExecuteNonQuery.
            string insertSql = SqliteHelper.Instance.CreateInsertSql(archive, out aryParam);
            SqliteHelper.Instance.ExecuteNonQuery(provider, insertSql, aryParam);
        }

        /// <summary>
        /// 更新Archive.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="archive"></param>
        public void Update(IDbProvider provider, lb_archive archive)
        {
            IDataParameter[] aryParam = null;
            // Which row gets changed depends only on the SQL the helper builds from the entity,
            // and that SQL is executed with the parameters from the same call.
            string updateSql = SqliteHelper.Instance.CreateUpdateSql(archive, out aryParam);
            SqliteHelper.Instance.ExecuteNonQuery(provider, updateSql, aryParam);
        }

        /// <summary>
        /// 根据Archive的id删除Archive.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        public void Delete(IDbProvider provider, int id)
        {
            // The id is an int, so the SQL can only contain a number here; an id with no matching
            // row deletes nothing and raises no error.
            string deleteSql = string.Format("delete from [lb_archive] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据某个年月删除Archive.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="year">某年.</param>
        /// <param name="month">某月.</param>
        public void Delete(IDbProvider provider, int year, int month)
        {
            // A row is removed only if both [year] and [month] match, and every such row goes, not
            // just the first.
            string deleteSql = string.Format("delete from [lb_archive] where [year]={0} and [month]={1}", year, month);
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据Archive的id获取指定Archive.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        /// <returns>指定Archive.</returns>
        public lb_archive Get(IDbProvider provider, int id)
        {
            string getSql = string.Format("select * from [lb_archive] where [id]={0}", id);
            // The return value is built before the using block disposes the reader, so
            // ConvertToEntity has to read the row while the reader is still open.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_archive>(reader);
            }
        }

        /// <summary>
        /// 根据某个年月获取指定Archive.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="year">某年.</param>
        /// <param name="month">某月.</param>
        /// <returns></returns>
        public lb_archive Get(IDbProvider provider, int year, int month)
        {
            string getSql = string.Format("select * from [lb_archive] where [year]={0} and [month]={1}", year, month);
            // The filter does not limit the result to one row, so if several rows share a year and
            // month, ConvertToEntity decides which one is returned.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_archive>(reader);
            }
        }

        /// <summary>
        /// 获取持久层里Archive的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public IList<lb_archive> Get(IDbProvider provider)
        {
            // Reads the whole table with no paging, highest id first, because of order by [id]
            // desc.
            string getSql = "select * from [lb_archive] order by [id] desc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_archive>(reader);
            }
        }
        #endregion
    }
}
