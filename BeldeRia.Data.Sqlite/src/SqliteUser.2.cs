/*
 * Reads and writes lb_user rows through SqliteHelper.Instance on the caller's provider: counts,
 * insert with id return, update, deletes, single and paged lookups, name searches and joined
 * user-plus-userinfo reads. Integer arguments are formatted straight into the SQL text, while
 * every string argument first goes through EscapeSql so it stays inside its quoted literal. GetAll
 * and SearchAll join lb_userinfo and hand the reader to ReadAll, which maps both tables onto one
 * lb_user with a filled userinfo. Each reader sits in a using block, so it is closed before the
 * method returns.
 */
using BeldeRia.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库提供程序[User].
    /// 此类继承自<see cref="IUser"/>接口.
    /// </summary>
    public sealed class SqliteUser : IUser
    {
        #region IUser Members

        /// <summary>
        /// 计算出User的总数.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public int Count(IDbProvider provider)
        {
            string countSql = "select count([id]) from [lb_user]";

            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 计算出根据搜索类型搜索的User总数.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="searchName">搜索字符串.</param>
        /// <returns></returns>
        public int CountForSearch(IDbProvider provider, string searchName)
        {
            // The pattern matches names containing searchName anywhere; quotes are doubled by
            // EscapeSql, but % and _ inside searchName keep their LIKE meaning, and a null
            // searchName formats as an empty string, giving '%%', which matches every non-null
            // name.
            string countSql = string.Format("select count([id]) from [lb_user] where [name] like '%{0}%'", EscapeSql(searchName));

            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 计算出用户类型在存储中的数量.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="typeid">用户类型.</param>
        /// <returns></returns>
        public int CountForTypeID(IDbProvider provider, int typeid)
        {
            string countSql = string.Format("select count([id]) from [lb_user] where [typeid]={0}", typeid);

            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 插入User，并返回插入后User的id.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="user"></param>
        public int Insert(IDbProvider provider, lb_user user)
        {
            IDataParameter[] aryParam = null;
            string insertSql = SqliteHelper.Instance.CreateInsertSql(user, out aryParam);
            // Both statements run in one command on the provider's connection, so
            // last_insert_rowid() reports the rowid of the row the insert just created.
            insertSql = insertSql + ";select last_insert_rowid();";

            // The scalar comes from the select, the only statement that returns a row; SQLite
            // hands it back as a 64-bit integer, narrowed here to int.
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, insertSql, aryParam));
        }

        /// <summary>
        /// 更新User.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="user"></param>
        public void Update(IDbProvider provider, lb_user user)
        {
            IDataParameter[] aryParam = null;
            string updateSql = SqliteHelper.Instance.CreateUpdateSql(user, out aryParam);
            SqliteHelper.Instance.ExecuteNonQuery(provider, updateSql, aryParam);
        }

        /// <summary>
        /// 根据User的id删除User.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        public void Delete(IDbProvider provider, int id)
        {
            string deleteSql = string.Format("delete from [lb_user] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据User的名称删除User.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="name">用户名称.</param>
        public void Delete(IDbProvider provider, string name)
        {
            // Removes every row whose name equals the argument exactly, not just the first;
            // EscapeSql turns O'Neil into O''Neil so the quote stays inside the literal.
            string deleteSql = string.Format("delete from [lb_user] where [name]='{0}'", EscapeSql(name));
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据User的id获取指定User.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        /// <returns>指定User.</returns>
        public lb_user Get(IDbProvider provider, int id)
        {
            string getSql = string.Format("select * from [lb_user] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_user>(reader);
            }       
        }

        /// <summary>
        /// 根据User的名称获取指定User.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="name">User的名称.</param>
        /// <returns>指定User.</returns>
        public lb_user Get(IDbProvider provider, string name)
        {
            // A null name formats as '', so the lookup then matches only a row whose name is
            // empty.
            string getSql = string.Format("select * from [lb_user] where [name]='{0}'", EscapeSql(name));
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_user>(reader);
            }
        }

        /// <summary>
        /// 获取持久层里User的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <returns>User的集合.</returns>
        public IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Page numbers below 1 fall back to the first page.
            if (currentPage < 1) currentPage = 1;
            // Example: pageSize 15 and currentPage 3 give limit 30,15, which is rows 31 to 45 in
            // descending id order, newest first.
            string getSql = string.Format("select * from [lb_user] order by [id] desc limit {0},{1}", ((currentPage - 1) * pageSize), pageSize);

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            }          
        }

        /// <summary>
        /// 获取某用户类型的所有用户.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="typeid">用户类型.</param>
        /// <returns>某用户类型的所有用户.</returns>
        public IList<lb_user> GetFromTypeID(IDbProvider provider, int typeid)
        {
            // No paging here, so every user of this type is returned in one list.
            string getSql = string.Format("select * from [lb_user] where [typeid]={0}", typeid);

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            } 
        }

        /// <summary>
        /// 根据用户类型获取持久层里的User的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="typeid">用户类型.</param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <returns>User的集合.</returns>
        public IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // The type filter is applied before ordering and limit, so the offset counts only
            // users of that type.
            string getSql = string.Format("select * from [lb_user] where [typeid]={0} order by [id] desc limit {1},{2}", typeid, ((currentPage - 1) * pageSize), pageSize);

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            }     
        }

        /// <summary>
        /// 进行名称搜索.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="searchName">搜索字符串.</param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <returns></returns>
        public IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            string getSql = string.Format("select * from [lb_user] where [name] like '%{0}%' order by [id] desc limit {1},{2}", EscapeSql(searchName), ((currentPage - 1) * pageSize), pageSize);

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_user>(reader);
            } 
        }

        /// <summary>
        /// 获取所有User和UserInfo的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <returns>User和UserInfo的集合.</returns>
        public IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // Both tables have an id column, so b.id is also selected as infoid to give ReadAll
            // the userinfo id under its own name; the left join keeps users that have no
            // lb_userinfo row.
            string getSql = string.Format("select *,b.id as infoid from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id order by a.id desc limit {0},{1}", ((currentPage - 1) * pageSize), pageSize);

            return ReadAll(provider, getSql);
        }

        /// <summary>
        /// 根据搜索类型获取持久层里User和UserInfo的集合(根据指定的搜索类型).
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="searchName">搜索字符串.</param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <returns>User和UserInfo的集合（根据指定的搜索类型）。</returns>
        public IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            if (currentPage < 1) currentPage = 1;
            // The inner Format builds the where clause on a.name; the outer one places it ahead of
            // the ordering and the offset, so paging counts only matching users.
            string getSql = string.Format("select *,b.id as infoid from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id where {0} order by a.id desc limit {1},{2}", string.Format("a.name like '%{0}%'", EscapeSql(searchName)), ((currentPage - 1) * pageSize), pageSize);

            return ReadAll(provider, getSql);
        }
        #endregion

        #region private method
        private static string EscapeSql(string value)
        {
            // Only single quotes are doubled, enough to keep a value inside a '...' literal; null
            // passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Maps each joined row by hand, because one result row carries columns of both lb_user and
        /// lb_userinfo, which a single-entity conversion cannot split.
        /// </summary>
        private IList<lb_user> ReadAll(IDbProvider provider, string sql)
        {
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                IList<lb_user> lstUser = new List<lb_user>();
                lb_user user = null;
                while (reader.Read())
                {
                    user = new lb_user();
                    user.id = Convert.ToInt32(reader["id"]);
                    user.name = Convert.ToString(reader["name"]);
                    user.password = Convert.ToString(reader["password"]);
                    user.postnum = Convert.ToInt32(reader["postnum"]);
                    user.typeid = Convert.ToInt32(reader["typeid"]);

                    // A userinfo object is created for every row, even when the left join found no
                    // lb_userinfo row and all its columns are null.
                    user.userinfo = new lb_userinfo();
                    user.userinfo.answer = Convert.ToString(reader["answer"]);
                    // Null dates from an unmatched join become default(DateTime) instead of
                    // throwing in Convert.ToDateTime.
                    user.userinfo.birthday = Convert.IsDBNull(reader["birthday"]) ? default(DateTime) : Convert.ToDateTime(reader["birthday"]);
                    // Convert.ToString turns DBNull into an empty string, so text columns need no
                    // null check.
                    user.userinfo.face = Convert.ToString(reader["face"]);
                    // infoid is the aliased b.id; 0 marks a user without a userinfo row.
                    user.userinfo.id = Convert.IsDBNull(reader["infoid"]) ? 0 : Convert.ToInt32(reader["infoid"]);
                    user.userinfo.lastloginip = Convert.ToString(reader["lastloginip"]);
                    user.userinfo.lastlogintime = Convert.IsDBNull(reader["lastlogintime"]) ? default(DateTime) : Convert.ToDateTime(reader["lastlogintime"]);
                    user.userinfo.mail = Convert.ToString(reader["mail"]);
                    user.userinfo.nickname = Convert.ToString(reader["nickname"]);
                    user.userinfo.question = Convert.ToString(reader["question"]);
                    user.userinfo.regip = Convert.ToString(reader["regip"]);
                    user.userinfo.regtime = Convert.IsDBNull(reader["regtime"]) ? default(DateTime) : Convert.ToDateTime(reader["regtime"]);
                    // sex is read as a 16-bit value, with 0 standing in for null.
                    user.userinfo.sex = Convert.IsDBNull(reader["sex"]) ? (short)0 : Convert.ToInt16(reader["sex"]);
                    user.userinfo.signature = Convert.ToString(reader["signature"]);
                    user.userinfo.userid = Convert.IsDBNull(reader["userid"]) ? 0 : Convert.ToInt32(reader["userid"]);
                    lstUser.Add(user);
                }
                return lstUser;
            }
        }
        #endregion

        #region 获取用户电子邮件

        /// <summary>
        /// 获取某些用户的电子邮件.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="idArray">id的数组.</param>
        /// <returns></returns>
        public IList<string> GetMail(IDbProvider provider, int[] idArray)
        {
            // An empty array returns an empty list before any SQL runs, since the where clause
            // would otherwise be left with no condition.
            if (idArray.Length < 1) return new List<string>();

            StringBuilder whereString = new StringBuilder("select a.id,a.name,b.mail from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id where ");

            foreach (int id in idArray)
            {
                // Each id adds one equality test joined by or, so the array [3,7] builds a.id=3 or
                // a.id=7 or .
                whereString.AppendFormat("a.id={0} or ", id);
            }

            // Drops the trailing four characters, the space, o, r and space, left by the last
            // AppendFormat, leaving a.id=3 or a.id=7 from the example above.
            whereString.Remove(whereString.Length - 4, 4);

            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, whereString.ToString()))
            {
                IList<string> lstMail = new List<string>();
                while (reader.Read())
                {
                    // One entry per matched user: ids with no user add nothing, a repeated id
                    // still matches its row only once, and a user without userinfo adds an empty
                    // string; with no order by, the list order need not follow idArray.
                    lstMail.Add(Convert.ToString(reader["mail"]));
                }
                return lstMail;
            }
        }
        #endregion
    }
}
