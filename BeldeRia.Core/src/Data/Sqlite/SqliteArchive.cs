/*
 * Reads and writes rows of the [lb_archive] table for SQLite through the shared SqliteHelper
 * instance, using an IDbProvider supplied by the caller on every call. Each method builds one SQL
 * statement and hands it to the helper. Insert and Update get both their SQL and parameters from
 * the helper, which builds them from the entity. Deletes and single-row lookups take either the id
 * or a year/month pair. Reader results become entities through ConvertToEntity or ConvertToList,
 * and each reader is disposed by the using block once conversion returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using BeldeRia.Core;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Data.Sqlite
{
    public sealed class SqliteArchive:IArchive
    {
        public int Count(IDbProvider provider)
        {
            // count([id]) counts rows whose id is not null.
            string sql = @"select count([id]) from [lb_archive]";
            object res = SqliteHelper.Instance.ExecuteScalar(provider, sql);
            // Convert.ToInt32 accepts the boxed scalar whatever numeric type the helper returns
            // for the count.
            return Convert.ToInt32(res);
        }

        public void Insert(IDbProvider provider, lb_archive archive)
        {
            IDataParameter[] paras = null;
            // The helper fills paras through the out argument, so the statement and its parameter
            // array come from one call and are passed on together.
            string sql = SqliteHelper.Instance.CreateInsertSql(archive, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        public void Update(IDbProvider provider, lb_archive archive)
        {
            IDataParameter[] paras = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(archive, out paras);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, paras);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format(@"delete from [lb_archive] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void Delete(IDbProvider provider, int year, int month)
        {
            // Removes every row matching both year and month, so more than one row goes if several
            // share that pair.
            string sql = string.Format(@"delete from [lb_archive] where [year]={0} and [month]={1}", year, month);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_archive Get(IDbProvider provider, int id)
        {
            string sql = string.Format(@"select * from [lb_archive] where [id]={0}",id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // The reader is disposed as soon as the single entity is returned.
                return SqliteHelper.Instance.ConvertToEntity<lb_archive>(reader);
            }
        }

        public lb_archive Get(IDbProvider provider, int year, int month)
        {
            string sql = string.Format(@"select * from [lb_archive] where [year]={0} and [month]={1}",year,month);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_archive>(reader);
            }
        }

        public IList<lb_archive> Get(IDbProvider provider)
        {
            // Rows come back newest id first, so the list is in descending id order.
            string sql = @"select * from [lb_archive] order by [id] desc";
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_archive>(reader);
            }
        }
    }
}
