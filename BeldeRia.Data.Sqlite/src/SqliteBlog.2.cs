/*
 * Stores and reads blog posts in the SQLite [lb_blog] table by building SQL text and running it
 * through the shared SqliteHelper instance on the caller's provider. The count and list methods
 * share one state filter: CreateWhereString turns BlogState flags into column tests joined with
 * and, and the overloads that take an extra condition append it after those tests, with or without
 * a leading where. The paged list methods raise any page below 1 to 1, put pinned posts first and
 * then sort by descending id, and page with limit offset,count. After SqliteHelper maps the rows
 * to lb_blog objects, using blocks close the readers. Text values pass through EscapeSql before
 * they go into quoted literals.
 */
using BeldeRia.Entity;
using BeldeRia.Utility;
using System;
using System.Collections.Generic;
using System.Data;

namespace BeldeRia.Data.Sqlite
{
    /// <summary>
    /// Sqlite数据库提供程序[Blog].
    /// 此类继承自<see cref="IBlog"/>接口.
    /// </summary>
    public sealed class SqliteBlog : IBlog
    {
        #region IBlog Members

        /// <summary>
        /// 计算出Blog的总数.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public int Count(IDbProvider provider, BlogState selectState)
        {
            // With no state flag set the filter is empty and every row is counted. ExecuteScalar
            // returns the count as a SQLite integer, and Convert.ToInt32 narrows it to int.
            string countSql = string.Format("select count([id]) from [lb_blog] {0}", CreateWhereStringWithWhere(selectState));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 根据CategoryID计算出Blog总数.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="categoryid">CategoryID.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public int CountFromCategoryID(IDbProvider provider, int categoryid, BlogState selectState)
        {
            // The category test is always appended, so the clause always starts with where. For
            // example, ISSHOW with category 4 gives where [isshow]=1 and [categoryid]=4.
            string countSql = string.Format("select count([id]) from [lb_blog] {0}", CreateWhereStringWithWhere(selectState, string.Format("[categoryid]={0}", categoryid)));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 根据搜索类型搜索博文的总数.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="searchString">搜索字符串.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public int CountFromSearchTitle(IDbProvider provider, string searchString, BlogState selectState)
        {
            // The text is matched anywhere in the title. A % or _ in the search text keeps its
            // LIKE wildcard meaning, and a null search is rendered as '%%'.
            string countSql = string.Format("select count([id]) from [lb_blog] {0}", CreateWhereStringWithWhere(selectState, string.Format("[title] like '%{0}%'", EscapeSql(searchString))));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 根据搜索类型搜索博文的总数.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="searchTags">搜索字符串.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public int CountFromSearchTags(IDbProvider provider, string searchTags, BlogState selectState)
        {
            string countSql = string.Format("select count([id]) from [lb_blog] {0}", CreateWhereStringWithWhere(selectState, string.Format("[tags] like '%{0}%'", EscapeSql(searchTags))));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 根据时间段搜索博文的总数.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="startTime">开始时间.</param>
        /// <param name="endTime">结束时间.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public int CountFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime, BlogState selectState)
        {
            // Both bounds are strict, so posts stamped exactly at startTime or endTime are not
            // counted. The times are written as quoted yyyy-MM-dd HH:mm:ss text.
            string countSql = string.Format("select count([id]) from [lb_blog] {0}", CreateWhereStringWithWhere(selectState, string.Format("[posttime] > '{0}' and [posttime] < '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss"))));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, countSql));
        }

        /// <summary>
        /// 计算出某用户发表博文的总数.
        /// </summary>
        /// <param name="provder">数据库提供程序</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public int CountFromUser(IDbProvider provder, string postuser, BlogState selectState)
        {
            // The user name must match exactly. EscapeSql doubles any quotes, so a name such as
            // a'b stays inside the literal.
            string countSql = string.Format("select count([id]) from [lb_blog] {0}", CreateWhereStringWithWhere(selectState, string.Format("[postuser]='{0}'", EscapeSql(postuser))));
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provder, countSql));
        }

        /// <summary>
        /// 插入Blog.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="blog"></param>
        public void Insert(IDbProvider provider, lb_blog blog)
        {
            IDataParameter[] aryParam = null;
            // CreateInsertSql leaves out auto-increment columns and returns one parameter for each
            // remaining column, and those parameters are bound here on the provider's shared
            // command.
            string insertSql = SqliteHelper.Instance.CreateInsertSql(blog, out aryParam);
            SqliteHelper.Instance.ExecuteNonQuery(provider, insertSql, aryParam);
        }

        /// <summary>
        /// 更新Blog.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="blog"></param>
        public void Update(IDbProvider provider, lb_blog blog)
        {
            IDataParameter[] aryParam = null;
            // The generated statement sets every non-key column from the blog and filters on the
            // primary-key column, so the blog's key property must hold the id of the row to
            // change.
            string updateSql = SqliteHelper.Instance.CreateUpdateSql(blog, out aryParam);
            SqliteHelper.Instance.ExecuteNonQuery(provider, updateSql, aryParam);
        }

        /// <summary>
        /// 根据Blog的id删除Blog.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        public void Delete(IDbProvider provider, int id)
        {
            // The id is an int, so it is formatted straight into the text. When no row matches,
            // the table is left unchanged and no error is raised.
            string deleteSql = string.Format("delete from [lb_blog] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据CategoryID删除博文
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="categoryid">CategoryID.</param>
        public void DeleteFromCategoryID(IDbProvider provider, int categoryid)
        {
            // Removes every post in the category in one statement, whatever the posts' state.
            string deleteSql = string.Format("delete from [lb_blog] where [categoryid]={0}", categoryid);
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据时间段删除博文
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="startTime">开始时间.</param>
        /// <param name="endTime">结束时间.</param>
        public void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // Uses the same strict bounds as CountFromDateTime and applies no state filter, so
            // hidden or locked posts in the range are removed too.
            string deleteSql = string.Format("delete from [lb_blog] where [posttime] > '{0}' and [posttime] < '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss"));
            SqliteHelper.Instance.ExecuteNonQuery(provider, deleteSql);
        }

        /// <summary>
        /// 根据Blog的id获取指定Blog.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public lb_blog Get(IDbProvider provider, int id)
        {
            // Only the first row is mapped. When no post has the id, the result is
            // default(lb_blog), which is null for a class entity.
            string getSql = string.Format("select * from [lb_blog] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 根据CategoryID获取持久层里Blog的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="categoryid">CategoryID.</param>
        public IList<lb_blog> GetFromCategory(IDbProvider provider, int categoryid)
        {
            // Unlike the paged lists, this returns all rows of the category, with no state filter,
            // no paging and no order by.
            string getSql = string.Format("select * from [lb_blog] where [categoryid]={0}", categoryid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 获取持久层里Blog的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="selectState"></param>
        /// <returns></returns>
        public IList<lb_blog> Get(IDbProvider provider, int pageSize, int currentPage, BlogState selectState)
        {
            // A page below 1 is treated as the first page; pageSize itself is not checked.
            if (currentPage < 1) currentPage = 1;
            // For example, pageSize 10 and currentPage 3 give limit 20,10, which returns rows 21
            // to 30 of the order where pinned posts ([istop]=1) come first and ties are broken by
            // descending id.
            string getSql = string.Format("select * from [lb_blog] {0} order by [istop] desc, [id] desc limit {1},{2}", CreateWhereStringWithWhere(selectState), ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 根据CategoryID获取持久层里Blog的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="categoryid">CategoryID.</param>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="selectState"></param>
        /// <returns></returns>
        public IList<lb_blog> Get(IDbProvider provider, int categoryid, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1) currentPage = 1;
            // CreateWhereString with an extra condition never returns an empty string here, so the
            // literal where is always followed by a condition.
            string getSql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", CreateWhereString(selectState, string.Format("[categoryid]={0}", categoryid)) , ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 根据时间段获取持久层里Blog的集合.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="startTime">开始时间.</param>
        /// <param name="endTime">结束时间.</param>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="selectState"></param>
        /// <returns></returns>
        public IList<lb_blog> Get(IDbProvider provider, DateTime startTime, DateTime endTime, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1) currentPage = 1;
            // Applies the same strict time bounds as CountFromDateTime, together with the state
            // flags, the same order and the same paging.
            string getSql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", CreateWhereString(selectState, string.Format("[posttime] > '{0}' and [posttime] < '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss"))), ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 进行标题搜索.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="searchString">搜索字符串.</param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public IList<lb_blog> SearchFromTitle(IDbProvider provider, string searchString, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1) currentPage = 1;
            // Builds the same filter as CountFromTitle's counterpart CountFromSearchTitle, so that
            // count gives the total number of rows these pages are drawn from.
            string getSql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", CreateWhereString(selectState, string.Format("[title] like '%{0}%'", EscapeSql(searchString))), ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 进行标签搜索.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="searchTags">搜索字符串.</param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public IList<lb_blog> SearchFromTags(IDbProvider provider, string searchTags, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1) currentPage = 1;
            // Mirrors SearchFromTitle on the [tags] column, using the same filter as
            // CountFromSearchTags.
            string getSql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", CreateWhereString(selectState, string.Format("[tags] like '%{0}%'", EscapeSql(searchTags))), ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 获取某用户发表博文的集合.
        /// </summary>
        /// <param name="provider">数据库提供程序</param>
        /// <param name="postuser">发表博文的用户。</param>
        /// <param name="pageSize">每页显示记录数.</param>
        /// <param name="currentPage">当前页.</param>
        /// <param name="selectState">选择的状态.</param>
        /// <returns></returns>
        public IList<lb_blog> GetFromUser(IDbProvider provider, string postuser, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1) currentPage = 1;
            // Matches postuser exactly, in the same way as CountFromUser.
            string getSql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", CreateWhereString(selectState, string.Format("[postuser]='{0}'", EscapeSql(postuser))), ((currentPage - 1) * pageSize), pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// 获取某个博文对应的上一篇和下一篇博文.
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="id">博文的id.</param>
        /// <returns>某个博文对应的上一篇和下一篇博文.</returns>
        public Pair<lb_blog, lb_blog> GetAbout(IDbProvider provider, int id)
        {
            // Selects at most two rows: the largest id below the given id (the previous post) and
            // the smallest id above it (the next post). No state flags are applied, so a hidden
            // post can be returned as a neighbour.
            string getSql = string.Format("select id,title from [lb_blog] where [id] = (select MAX([id]) from [lb_blog] where [id]<{0}) or [id] = (select MIN([id]) from [lb_blog] where [id]>{0})", id);
            // Both sides start as empty lb_blog objects, so a missing neighbour comes back as an
            // object with default id and title rather than as null.
            Pair<lb_blog, lb_blog> pair = new Pair<lb_blog, lb_blog>();
            pair.First = new lb_blog();
            pair.Second = new lb_blog();
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                if (reader.Read())
                {
                    // A first row is placed by comparing its id with the given id. For example,
                    // for id 7 when only row 9 is returned, 9 > 7 fills Second.
                    int readerId = Convert.ToInt32(reader["id"]);
                    if (readerId > id)
                    {
                        pair.Second.id = Convert.ToInt32(reader["id"]);
                        pair.Second.title = Convert.ToString(reader["title"]);
                    }
                    else
                    {
                        pair.First.id = Convert.ToInt32(reader["id"]);
                        pair.First.title = Convert.ToString(reader["title"]);
                    }
                }
                // A second row is always stored as Second, which assumes the row with the lower id
                // was read first.
                if (reader.Read())
                {
                    pair.Second.id = Convert.ToInt32(reader["id"]);
                    pair.Second.title = Convert.ToString(reader["title"]);
                }
            }
            return pair;
        }

        /// <summary>
        /// 得到某年某月发表过博文的所有天
        /// </summary>
        /// <param name="provider">数据库提供程序.</param>
        /// <param name="year">某年.</param>
        /// <param name="month">某月.</param>
        /// <returns>发表过博文的所有天</returns>
        public IList<int> GetWriteDays(IDbProvider provider, int year, int month)
        {
            IList<int> intList = new List<int>();
            // strftime('%m') yields a two-digit month, so {1:D2} pads the month to match; for
            // example, month 3 becomes '03'. Only shown posts ([isshow]=1) are included.
            string getSql = string.Format("select [id],[posttime] from [lb_blog] where [isshow]=1 and strftime('%Y',[posttime])='{0}' and strftime('%m',[posttime])='{1:D2}'", year, month);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, getSql))
            {
                while (reader.Read())
                {
                    // Each post adds its own day, so a day with two posts appears twice, and the
                    // list keeps the reader's row order.
                    intList.Add(Convert.ToDateTime(reader["posttime"]).Day);
                }
            }
            return intList;
        }

        #endregion IBlog Members

        #region private

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside a '...' literal; for example,
            // a'b becomes a''b. A null value passes through, and string.Format then renders it as
            // empty.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each set BlogState flag adds one column test, in the fixed order isshow, islock, istop.
        /// Setting both ISSHOW and UNSHOW adds both tests, and no row can satisfy them together.
        /// </summary>
        private string CreateWhereString(BlogState selectState)
        {
            string where = string.Empty;

            List<string> arr = new List<string>();
            if ((BlogState.ISSHOW & selectState) == BlogState.ISSHOW)
            {
                arr.Add("[isshow]=1");
            }
            if ((BlogState.UNSHOW & selectState) == BlogState.UNSHOW)
            {
                arr.Add("[isshow]=0");
            }
            if ((BlogState.ISLOCK & selectState) == BlogState.ISLOCK)
            {
                arr.Add("[islock]=1");
            }
            if ((BlogState.UNLOCK & selectState) == BlogState.UNLOCK)
            {
                arr.Add("[islock]=0");
            }
            if ((BlogState.ISTOP & selectState) == BlogState.ISTOP)
            {
                arr.Add("[istop]=1");
            }
            if ((BlogState.UNTOP & selectState) == BlogState.UNTOP)
            {
                arr.Add("[istop]=0");
            }

            // Joins the tests with and. For example, ISSHOW plus UNLOCK gives [isshow]=1 and
            // [islock]=0, while an empty result means no state filter.
            if (arr.Count > 0)
            {
                foreach (var str in arr)
                {
                    if (string.IsNullOrEmpty(where))
                    {
                        where = str;
                    }
                    else
                    {
                        where = where + " and " + str;
                    }
                }
            }

            return where;
        }

        /// <summary>
        /// Adds the where prefix only when there is a condition, so callers can place the result
        /// directly after the table name.
        /// </summary>
        private string CreateWhereStringWithWhere(BlogState selectState)
        {
            string where = CreateWhereString(selectState);
            if (!string.IsNullOrEmpty(where))
            {
                return "where " + where;
            }
            return string.Empty;
        }

        /// <summary>
        /// Appends the caller's condition after the state tests. For example, UNTOP with
        /// [categoryid]=2 gives [istop]=0 and [categoryid]=2, and with no flags set the result is
        /// just the condition.
        /// </summary>
        private string CreateWhereString(BlogState selectState, string innserWhereString)
        {
            string where = CreateWhereString(selectState);
            
            if (string.IsNullOrEmpty(where))
            {
                where = innserWhereString;
            }
            else
            {
                where = where + " and " + innserWhereString;
            }

            return where;
        }

        /// <summary>
        /// Returns an empty string only when neither the flags nor innserWhereString contribute any
        /// text.
        /// </summary>
        private string CreateWhereStringWithWhere(BlogState selectState, string innserWhereString)
        {
            string where = CreateWhereString(selectState, innserWhereString);
            if (!string.IsNullOrEmpty(where))
            {
                return "where " + where;
            }
            return string.Empty;
        }
        #endregion
    }
}
