/*
 * Reads and changes rows of lb_user for a given IDbProvider through SqliteHelper.Instance, and for
 * the combined lists also reads the joined lb_userinfo profile rows. Names and search text go into
 * the SQL as quoted literals after EscapeString doubles their single quotes, while ids and type
 * ids are formatted in as numbers. Simple reads let the helper map readers to lb_user. GetAll and
 * SearchAll share ReadAll, which builds each user and its lb_userinfo by hand from a left join.
 * Insert returns the new row id, and GetMail collects the e-mail addresses for a list of user ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BeldeRia.Entity;
using System.Data;
using System.Data.SQLite;

namespace BeldeRia.Data.Sqlite
{
    public sealed class SqliteUser : IUser
    {
        #region IUser成员

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_user]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountForSearch(IDbProvider provider, string searchName)
        {
            // The search matches names that contain searchName anywhere. Only single quotes are
            // escaped, so % and _ in searchName act as LIKE wildcards.
            string sql = string.Format("select count([id]) from [lb_user] where [name] like '%{0}%'", EscapeString(searchName));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountForTypeID(IDbProvider provider, int typeid)
        {
            string sql = string.Format("select count([id]) from [lb_user] where [typeid]={0}", typeid);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int Insert(IDbProvider provider, lb_user user)
        {
            IDataParameter[] ipf = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(user, out ipf);
            // Appending last_insert_rowid to the same command makes ExecuteScalar return the row
            // id the insert just created, which becomes the method's result.
            sql += ";select last_insert_rowid();";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql, ipf));
        }

        public void Update(IDbProvider provider, lb_user user)
        {
            IDataParameter[] ipf = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(user, out ipf);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, ipf);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_user] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void Delete(IDbProvider provider, string name)
        {
            // Deletes every row with exactly this name. The value is escaped first, so a'b becomes
            // a''b inside the literal.
            string sql = string.Format("delete from [lb_user] where [name]='{0}'", EscapeString(name));
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_user Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_user] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_user>(reader);
            }
        }

        public lb_user Get(IDbProvider provider, string name)
        {
            string sql = string.Format("select * from [lb_user] where [name]='{0}'", EscapeString(name));
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_user>(reader);
            }
        }

        public IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // Same one-based paging as the other lists: page 2 with pageSize 15 gives 'limit
            // 15,15'.
            string sql = string.Format("select * from [lb_user] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize,
                pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            }
        }

        public IList<lb_user> GetFromTypeID(IDbProvider provider, int typeid)
        {
            // Returns every user of the type, with no paging and no set order.
            string sql = string.Format("select * from [lb_user] where [typeid]={0}", typeid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            }
        }

        public IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            string sql = string.Format("select * from [lb_user] where [typeid]={0} order by [id] desc limit {1},{2}", typeid, (currentPage - 1) * pageSize,
                pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            }
        }

        public IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            string sql = string.Format("select * from [lb_user] where [name] like '%{0}%' order by [id] desc limit {1},{2}", EscapeString(searchName), (currentPage - 1) * pageSize,
                pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            }
        }

        public IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // Both tables have an id column, so b.id is also selected as infoid. In ReadAll,
            // reader["id"] then refers to the first id column, the user's, and infoid refers to
            // the profile's.
            string sql = string.Format("select *,b.id as infoid from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id order by a.id desc limit {0},{1}", (currentPage - 1) * pageSize,
                pageSize);

            return ReadAll(provider, sql);
        }

        public IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // The name filter is built by an inner string.Format and inserted as the whole where
            // condition.
            string sql = string.Format("select *,b.id as infoid from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id where {0} order by a.id desc limit {1},{2}", string.Format("a.name like '%{0}%'", EscapeString(searchName)), (currentPage - 1) * pageSize,
                pageSize);

            return ReadAll(provider, sql);

        }

        private IList<lb_user> ReadAll(IDbProvider provider, string sql)
        {
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                IList<lb_user> result = new List<lb_user>();

                lb_user lb = null;
                // The left join leaves NULLs for users without a matching lb_userinfo row. The
                // Convert.ToDateTime and Convert.ToInt32 calls below do not accept NULL values, so
                // such users keep an empty profile object.
                while (reader.Read())
                {
                    lb = new lb_user();
                    lb.id = Convert.ToInt32(reader["id"]);
                    lb.name = Convert.ToString(reader["name"]);
                    lb.password = Convert.ToString(reader["password"]);
                    lb.postnum = Convert.ToInt32(reader["postnum"]);
                    lb.typeid = Convert.ToInt32(reader["typeid"]);
                    // A profile object is created for every user, so callers can read lb.userinfo
                    // without a null check. It is filled from the joined columns when a row exists.
                    lb.userinfo = new lb_userinfo();
                    if (reader["infoid"] is DBNull) { result.Add(lb); continue; }
                    lb.userinfo.answer = Convert.ToString(reader["answer"]);
                    lb.userinfo.birthday = Convert.ToDateTime(reader["birthday"]);
                    lb.userinfo.face = Convert.ToString(reader["face"]);
                    // infoid holds the lb_userinfo key, while userid below holds the user that the
                    // profile belongs to.
                    lb.userinfo.id = Convert.ToInt32(reader["infoid"]);
                    lb.userinfo.lastloginip = Convert.ToString(reader["lastloginip"]);
                    lb.userinfo.lastlogintime = Convert.ToDateTime(reader["lastlogintime"]);
                    lb.userinfo.mail = Convert.ToString(reader["mail"]);
                    lb.userinfo.nickname = Convert.ToString(reader["nickname"]);
                    lb.userinfo.question = Convert.ToString(reader["question"]);
                    lb.userinfo.regip = Convert.ToString(reader["regip"]);
                    lb.userinfo.regtime = Convert.ToDateTime(reader["regtime"]);
                    lb.userinfo.sex = Convert.ToInt16(reader["sex"]);
                    lb.userinfo.signature = Convert.ToString(reader["signature"]);
                    lb.userinfo.userid = Convert.ToInt32(reader["userid"]);
                    result.Add(lb);
                }

                return result;
            }
        }

        public IList<string> GetMail(IDbProvider provider, int[] idArray)
        {
            // An empty array returns an empty list without running a query; otherwise the removal
            // below would cut into the 'where ' text.
            if (idArray.Length < 1) return new List<string>();
            StringBuilder sql = new StringBuilder("select a.id,a.name,b.mail from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id where ");
            foreach (int userid in idArray)
            {
                // Each id becomes one test in an OR chain. For {3, 7} the loop yields 'a.id=3 or
                // a.id=7 or ', and the next line removes the last four characters, the trailing '
                // or '.
                sql.AppendFormat("a.id={0} or ", userid);
            }
            sql.Remove(sql.Length - 4, 4);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql.ToString()))
            {
                IList<string> result = new List<string>();
                // One address per matched user is returned in reader order, not in idArray order.
                // An id listed twice still matches its row once, and an id with no user adds
                // nothing.
                while (reader.Read())
                {
                    result.Add(Convert.ToString(reader["mail"]));
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// 转义sql字符串中的单引号.
        /// </summary>
        /// <param name="value">要写入sql字符串的值.</param>
        private static string EscapeString(string value)
        {
            // Null passes through unchanged. Any other value has each ' doubled, so a'b becomes
            // a''b for use inside a quoted SQL literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
