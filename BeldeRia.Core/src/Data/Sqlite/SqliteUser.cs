/*
 * Reads and writes users in the lb_user table of a SQLite database, sometimes joined with
 * lb_userinfo. Every method takes the caller's IDbProvider and passes SQL to the shared
 * SqliteHelper instance, which runs it and maps rows to lb_user entities. Insert and update SQL is
 * generated from the entity with parameters. All other SQL is built with string.Format, putting
 * integers in directly and sending text through Escape first. The paged queries share one pattern:
 * a page number below 1 becomes 1, the offset is (page - 1) * pageSize, and rows come newest id
 * first.
 */
namespace BeldeRia.Core.Data.Sqlite
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    using BeldeRia.Core.Entities;

    public sealed class SqliteUser : IUser
    {
        /// <summary>
        /// Doubles every single quote so the value stays inside one quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null comes back as null, and string.Format then inserts it as empty
        /// text.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public int Count(IDbProvider provider)
        {
            string sql = "select count([id]) from [lb_user]";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountForSearch(IDbProvider provider, string searchName)
        {
            // A null or empty searchName gives like '%%', which counts every user whose name is
            // not null.
            string sql = string.Format("select count([id]) from [lb_user] where [name] like '%{0}%'", Escape(searchName));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountForTypeID(IDbProvider provider, int typeid)
        {
            string sql = string.Format("select count([id]) from [lb_user] where [typeid]={0}", typeid);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int Insert(IDbProvider provider, lb_user user)
        {
            IDataParameter[] dataparameter = null;
            string sql = SqliteHelper.Instance.CreateInsertSql(user, out dataparameter);
            // Running last_insert_rowid() in the same command makes the scalar call return the new
            // row's id. That id is only returned; user.id is not set here, unlike
            // SqliteGuestBook.Insert.
            sql += ";select last_insert_rowid();";
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql, dataparameter));
        }

        public void Update(IDbProvider provider, lb_user user)
        {
            IDataParameter[] dataparameter = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(user, out dataparameter);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, dataparameter);
        }

        public void Delete(IDbProvider provider, int id)
        {
            // Only the lb_user row is deleted; lb_userinfo rows are not touched.
            string sql = string.Format("delete from [lb_user] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void Delete(IDbProvider provider, string name)
        {
            string sql = string.Format("delete from [lb_user] where [name]='{0}'", Escape(name));
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_user Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_user] where [id]={0}", id);
            // The reader is disposed as soon as ConvertToEntity returns, so the entity is fully
            // built from the open reader before the using block ends.
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToEntity<lb_user>(reader);
        }

        public lb_user Get(IDbProvider provider, string name)
        {
            string sql = string.Format("select * from [lb_user] where [name]='{0}'", Escape(name));
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToEntity<lb_user>(reader);
        }

        public IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // Page 3 with pageSize 10 gives limit 20,10, which returns rows 21 to 30 in descending
            // id order.
            string sql = string.Format("select * from [lb_user] order by [id] desc limit {0},{1}", (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
        }

        public IList<lb_user> GetFromTypeID(IDbProvider provider, int typeid)
        {
            string sql = string.Format("select * from [lb_user] where [typeid]={0}", typeid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
        }

        public IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            string sql = string.Format("select * from [lb_user] where [typeid]={0} order by [id] desc limit {1},{2}", typeid, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
        }

        public IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            string sql = string.Format("select * from [lb_user] where [name] like '%{0}%' order by [id] desc limit {1},{2}", Escape(searchName), (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
        }

        public IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;

            // select * over the join returns an id column from each table, so the info row's id is
            // aliased as infoid and ReadAll reads it under that name.
            string sql = string.Format("select *,b.id as infoid from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id" +
                " order by a.id desc" + " limit {0},{1}", (currentPage - 1) * pageSize, pageSize);

            return ReadAll(provider, sql);
        }

        public IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;

            string where = string.Format("a.name like '%{0}%'", Escape(searchName));
            string sql = string.Format("select *,b.id as infoid from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id " +
                "where {0}" + " order by a.id desc" + " limit {1},{2}", where, (currentPage - 1) * pageSize, pageSize);

            return ReadAll(provider, sql);
        }

        /// <summary>
        /// The rows are mapped by hand because each joined row fills both an lb_user and its nested
        /// lb_userinfo. Every listed user is expected to have an lb_userinfo row, because the
        /// ToDateTime, ToInt16 and ToInt32 conversions of joined columns throw on DBNull.
        /// </summary>
        private IList<lb_user> ReadAll(IDbProvider provider, string sql)
        {
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                IList<lb_user> list = new List<lb_user>();
                lb_user user = null;

                while (reader.Read())
                {
                    user = new lb_user();
                    // For the duplicated id column, this reads the lb_user id, which comes first
                    // in select *.
                    user.id = Convert.ToInt32(reader["id"]);
                    user.name = Convert.ToString(reader["name"]);
                    user.password = Convert.ToString(reader["password"]);
                    user.postnum = Convert.ToInt32(reader["postnum"]);
                    user.typeid = Convert.ToInt32(reader["typeid"]);

                    user.userinfo = new lb_userinfo();
                    if (reader["infoid"] is DBNull) { list.Add(user); continue; }
                    user.userinfo.answer = Convert.ToString(reader["answer"]);
                    user.userinfo.birthday = Convert.ToDateTime(reader["birthday"]);
                    user.userinfo.face = Convert.ToString(reader["face"]);
                    // The info row's own id comes from the infoid alias; reading "id" here would
                    // return the user's id instead.
                    user.userinfo.id = Convert.ToInt32(reader["infoid"]);
                    user.userinfo.lastloginip = Convert.ToString(reader["lastloginip"]);
                    user.userinfo.lastlogintime = Convert.ToDateTime(reader["lastlogintime"]);
                    user.userinfo.mail = Convert.ToString(reader["mail"]);
                    user.userinfo.nickname = Convert.ToString(reader["nickname"]);
                    user.userinfo.question = Convert.ToString(reader["question"]);
                    user.userinfo.regip = Convert.ToString(reader["regip"]);
                    user.userinfo.regtime = Convert.ToDateTime(reader["regtime"]);
                    user.userinfo.sex = Convert.ToInt16(reader["sex"]);
                    user.userinfo.signature = Convert.ToString(reader["signature"]);
                    user.userinfo.userid = Convert.ToInt32(reader["userid"]);

                    list.Add(user);
                }

                return list;
            }
        }

        public IList<string> GetMail(IDbProvider provider, int[] idArray)
        {
            // An empty array returns an empty list before any SQL is built, since no where
            // condition could follow. A null array throws on Length.
            if (idArray.Length < 1) return new List<string>();

            StringBuilder sb = new StringBuilder("select a.id,a.name,b.mail from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id where ");

            foreach (int i in idArray)
            {
                // Each id adds one equality test followed by " or ". For {3, 7} the clause becomes
                // a.id=3 or a.id=7 once the tail is cut.
                sb.AppendFormat("a.id={0} or ", i);
            }

            // Removes the four characters of the final " or " left by the loop.
            sb.Remove(sb.Length - 4, 4);

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sb.ToString()))
            {
                IList<string> mailList = new List<string>();

                while (reader.Read())
                {
                    // Convert.ToString turns a DBNull mail from a user with no info row into an
                    // empty string. The list is not deduplicated, and ids that match no user add
                    // nothing to it.
                    mailList.Add(Convert.ToString(reader["mail"]));
                }

                return mailList;
            }
        }
    }
}
