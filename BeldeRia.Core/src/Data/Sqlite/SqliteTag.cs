/*
 * Reads and writes rows of the lb_tag table for a caller-supplied IDbProvider, sending every
 * statement through the shared SqliteHelper.Instance. Insert and Update hand the entity to the
 * helper, which returns the SQL together with a parameter array. Lookups, deletes and paging build
 * their SQL text directly, and any tag name passes through EscapeSql first. Each reader is
 * disposed by a using block once the helper has turned it into an entity or a list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Data.Sqlite
{
    /// <summary>
    /// Sqlite Tag 类
    /// </summary>
    public sealed class SqliteTag : ITag
    {
        #region ITag 成员
        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_tag]";
            // count([id]) skips rows whose id is null, and Convert.ToInt32 turns the scalar result
            // into an int.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public void Insert(IDbProvider provider, lb_tag tag)
        {
            IDataParameter[] p = null;
            // The helper fills p with the values the statement refers to, so sql and p have to
            // reach ExecuteNonQuery together.
            string sql = SqliteHelper.Instance.CreateInsertSql(tag, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Update(IDbProvider provider, lb_tag tag)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(tag, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_tag] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void Delete(IDbProvider provider, string tagName)
        {
            // Every row with exactly this name is removed, not just the first one.
            string sql = string.Format("delete from [lb_tag] where [name]='{0}'", EscapeSql(tagName));
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_tag Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_tag] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_tag>(reader);
            }
        }

        public lb_tag Get(IDbProvider provider, string tagName)
        {
            string sql = string.Format("select * from [lb_tag] where [name]='{0}'", EscapeSql(tagName));
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_tag>(reader);
            }
        }

        public IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Page numbers start at 1, and any lower value is treated as page 1, which gives an
            // offset of 0.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // The offset is (currentPage - 1) * pageSize. For example, pageSize 10 and page 3 give
            // limit 20,10, which returns rows 21 to 30 with the highest id first.
            string sql = string.Format("select * from [lb_tag] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_tag>(reader);
            }
        }

        public IList<lb_tag> GetOrderByHot(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            // Paging works as in Get, but tags with the largest num come first. Tags with equal
            // num are in no set order.
            string sql = string.Format("select * from [lb_tag] order by [num] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_tag>(reader);
            }
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// Doubles each single quote, so it's becomes it''s, which SQLite reads back as one quote
        /// inside the quoted literal. A null value is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
