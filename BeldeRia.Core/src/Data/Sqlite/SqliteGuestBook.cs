/*
 * Stores guestbook entries in lb_guestbook, where a reply points to the entry it answers through
 * parentid. Insert writes the generated id back onto the entity. Delete removes an entry together
 * with its direct replies. The paged list covers all rows, with optional istop and isshow filters.
 * The other list returns the replies of one parent.
 */
namespace BeldeRia.Core.Data.Sqlite
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using BeldeRia.Core.Entities;

    public sealed class SqliteGuestBook : IGuestBook
    {
        public void Insert(IDbProvider provider, lb_guestbook entity)
        {
            IDataParameter[] dataparameter = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(entity, out dataparameter);
            // last_insert_rowid() runs in the same command, so the scalar result is the id SQLite
            // just assigned.
            sql += ";select last_insert_rowid();";

            // The new id is stored on the passed entity, so the caller can use it right away.
            entity.id = Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql, dataparameter));
        }

        public void Update(IDbProvider provider, lb_guestbook entity)
        {
            IDataParameter[] dataparameter = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(entity, out dataparameter);

            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, dataparameter);
        }

        public void Delete(IDbProvider provider, int id)
        {
            // {0} is used twice. Deleting id 5 removes row 5 and every row whose parentid is 5.
            // Replies to those replies are not removed.
            string sql = "delete from [lb_guestbook] where [parentid]={0} or [id]={0}";
            sql = string.Format(sql, id);

            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public int Count(IDbProvider provider)
        {
            // A parentid of 0 turns the filter off, so this counts every row, replies included.
            return Count(provider, 0);
        }

        public int Count(IDbProvider provider, int parentid)
        {
            string sql = "select count(*) from [lb_guestbook]";

            // Zero or a negative parentid adds no where clause and counts all rows.
            if (parentid > 0)
            {
                sql += " where [parentid]=" + parentid;
            }

            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public lb_guestbook Get(IDbProvider provider, int id)
        {
            string sql = "select * from [lb_guestbook] where [id]=" + id;

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToEntity<lb_guestbook>(reader);
        }

        public IList<lb_guestbook> GetList(IDbProvider provider, int pageSize, int currentPage, bool? istop, bool? isshow)
        {
            if (currentPage < 1) currentPage = 1;
            // Raising pageSize to at least 1 keeps the limit from returning zero rows.
            if (pageSize < 1) pageSize = 1;

            // where 1=1 lets each optional filter begin with "and" no matter which filters are
            // present.
            string sql = "select * from [lb_guestbook] where 1=1";

            if (istop.HasValue)
            {
                // The flag becomes 1 or 0; a null flag leaves the column unfiltered.
                sql += " and [istop]=" + Convert.ToInt32(istop.Value);
            }

            if (isshow.HasValue)
            {
                sql += " and [isshow]=" + Convert.ToInt32(isshow.Value);
            }

            sql += string.Format(" order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_guestbook>(reader);
        }

        public IList<lb_guestbook> GetList(IDbProvider provider, int parentId, bool? isshow)
        {
            // This list is not paged: it returns every reply to parentId, newest first.
            string sql = "select * from [lb_guestbook] where [parentid]=" + parentId;

            if (isshow.HasValue)
            {
                sql += " and [isshow]=" + Convert.ToInt32(isshow.Value);
            }

            sql += " order by [id] desc";

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_guestbook>(reader);
        }
    }
}
