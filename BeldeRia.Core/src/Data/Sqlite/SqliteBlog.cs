/*
 * Queries and changes posts in lb_blog. Most filters combine two parts: a state part built from
 * BlogState flags by CreateWhereString, and an inner condition on category, title, tags, date
 * range or author. Count methods wrap the combined text with CreateWhereStringWithWhere, which
 * adds the where keyword only when there is something to filter. The paged lists put the text
 * after a fixed where and sort pinned posts first. Text from callers goes into the SQL with single
 * quotes doubled by EscapeSql, while Insert and Update use the helper's parameter builders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;
using System.Data.SQLite;

namespace BeldeRia.Core.Data.Sqlite
{
    /// <summary>
    /// Sqlite Blog 类
    /// </summary>
    public sealed class SqliteBlog : IBlog
    {
        #region IBlog 成员

        public int Count(IDbProvider provider, BlogState selectState)
        {
            // When selectState has no flags, the where string is empty and every post is counted.
            string whereString = CreateWhereStringWithWhere(selectState);
            string sql = string.Format("select count([id]) from [lb_blog] {0}", whereString);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountFromCategoryID(IDbProvider provider, int categoryid, BlogState selectState)
        {
            string whereString = CreateWhereStringWithWhere(selectState, string.Format("[categoryid]={0}", categoryid));
            string sql = string.Format("select count([id]) from [lb_blog] {0}", whereString);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountFromSearchTitle(IDbProvider provider, string searchString, BlogState selectState)
        {
            // A title matches when it contains the search text anywhere. SQLite's like ignores
            // ASCII letter case by default, and an empty search gives '%%', which matches every
            // non-null title.
            string whereString = CreateWhereStringWithWhere(selectState, string.Format("[title] like '%{0}%'", EscapeSql(searchString)));
            string sql = string.Format("select count([id]) from [lb_blog] {0}", whereString);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountFromSearchTags(IDbProvider provider, string searchTags, BlogState selectState)
        {
            // Tags are matched as a substring of the stored tags text, so searching for net also
            // counts a post tagged dotnet.
            string whereString = CreateWhereStringWithWhere(selectState, string.Format("[tags] like '%{0}%'", EscapeSql(searchTags)));
            string sql = string.Format("select count([id]) from [lb_blog] {0}", whereString);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime, BlogState selectState)
        {
            // Both bounds are exclusive, so a post at exactly startTime or endTime is not counted.
            // The yyyy-MM-dd HH:mm:ss pattern has fixed-width fields, so text order matches time
            // order.
            string whereString = CreateWhereStringWithWhere(selectState, string.Format("[posttime] > '{0}' and [posttime] < '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss")));
            string sql = string.Format("select count([id]) from [lb_blog] {0}", whereString);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provider, sql));
        }

        public int CountFromUser(IDbProvider provder, string postuser, BlogState selectState)
        {
            // postuser must equal the given name exactly. The parameter name provder is used as
            // declared.
            string whereString = CreateWhereStringWithWhere(selectState, string.Format("[postuser]='{0}'", EscapeSql(postuser)));
            string sql = string.Format("select count([id]) from [lb_blog] {0}", whereString);
            return Convert.ToInt32(SqliteHelper.Instance.ExecuteScalar(provder, sql));
        }

        public void Insert(IDbProvider provider, lb_blog blog)
        {
            IDataParameter[] p = null;
            // The helper builds the statement and fills p with the entity's values, and both go to
            // ExecuteNonQuery together.
            string sql = SqliteHelper.Instance.CreateInsertSql(blog, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Update(IDbProvider provider, lb_blog blog)
        {
            IDataParameter[] p = null;
            string sql = SqliteHelper.Instance.CreateUpdateSql(blog, out p);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, p);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format("delete from [lb_blog] where [id]={0}", id);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromCategoryID(IDbProvider provider, int categoryid)
        {
            // Removes every post in the category at once, with no state filter.
            string sql = string.Format("delete from [lb_blog] where [categoryid]={0}", categoryid);
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            // Uses the same exclusive bounds and time pattern as CountFromDateTime, but applies no
            // state filter.
            string sql = string.Format("delete from [lb_blog] where [posttime] > '{0}' and [posttime] < '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss"));
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        public lb_blog Get(IDbProvider provider, int id)
        {
            string sql = string.Format("select * from [lb_blog] where [id]={0}", id);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_blog>(reader);
            }
        }

        public lb_blog Get(IDbProvider provider, string url)
        {
            string sql = "select * from [lb_blog] where [url]=@url";
            IDataParameter param = SqliteHelper.Instance.CreateParameter("@url", url);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql, param))
            {
                return SqliteHelper.Instance.ConvertToEntity<lb_blog>(reader);
            }
        }

        public void AddHits(IDbProvider provider, int id, int num)
        {
            string sql = "update [lb_blog] set [hits]=[hits]+@num where [id]=@id";
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, SqliteHelper.Instance.CreateParameter("@num", num), SqliteHelper.Instance.CreateParameter("@id", id));
        }

        public void AddCommentNum(IDbProvider provider, int id, int num)
        {
            string sql = "update [lb_blog] set [commentnum]=[commentnum]+@num where [id]=@id";
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, SqliteHelper.Instance.CreateParameter("@num", num), SqliteHelper.Instance.CreateParameter("@id", id));
        }

        public void AddTrackNum(IDbProvider provider, int id, int num)
        {
            string sql = "update [lb_blog] set [tracknum]=[tracknum]+@num where [id]=@id";
            SqliteHelper.Instance.ExecuteNonQuery(provider, sql, SqliteHelper.Instance.CreateParameter("@num", num), SqliteHelper.Instance.CreateParameter("@id", id));
        }

        public IList<lb_blog> GetFromCategory(IDbProvider provider, int categoryid)
        {
            // Returns every post of the category, unpaged and unfiltered by state, in no set
            // order.
            string sql = string.Format("select * from [lb_blog] where [categoryid]={0}", categoryid);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        public IList<lb_blog> Get(IDbProvider provider, int pageSize, int currentPage, BlogState selectState)
        {
            // Page numbers below 1 are raised to 1, so the offset is never negative from this
            // side.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            string whereString = CreateWhereStringWithWhere(selectState);
            // Sorting by istop desc puts pinned posts first, followed by the rest by id
            // descending. For example, pageSize 10 and page 2 give limit 10,10. The where
            // keyword is added only when there are state conditions.
            string sql = string.Format("select * from [lb_blog] {0} order by [istop] desc, [id] desc limit {1},{2}", whereString, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        public IList<lb_blog> Get(IDbProvider provider, int categoryid, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            // The category test is joined to the state conditions with and. With no flags it
            // stands alone.
            string whereString = CreateWhereString(selectState, string.Format("[categoryid]={0}", categoryid));
            string sql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", whereString, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        public IList<lb_blog> Get(IDbProvider provider, DateTime startTime, DateTime endTime, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // Uses the same exclusive time window as CountFromDateTime, sorted and paged like the
            // other lists.
            string whereString = CreateWhereString(selectState, string.Format("[posttime] > '{0}' and [posttime] < '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss")));
            string sql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", whereString, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        public IList<lb_blog> SearchFromTitle(IDbProvider provider, string searchString, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // Title search matches anywhere in the title, as in CountFromSearchTitle, so the count
            // and the pages use the same filter.
            string whereString = CreateWhereString(selectState, string.Format("[title] like '%{0}%'", EscapeSql(searchString)));
            string sql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", whereString, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        public IList<lb_blog> SearchFromTags(IDbProvider provider, string searchTags, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // Tag search is a substring match, as in CountFromSearchTags.
            string whereString = CreateWhereString(selectState, string.Format("[tags] like '%{0}%'", EscapeSql(searchTags)));
            string sql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", whereString, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        public IList<lb_blog> GetFromUser(IDbProvider provider, string postuser, int pageSize, int currentPage, BlogState selectState)
        {
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            // The author must match exactly, the same test CountFromUser applies.
            string whereString = CreateWhereString(selectState, string.Format("[postuser]='{0}'", EscapeSql(postuser)));
            string sql = string.Format("select * from [lb_blog] where {0} order by [istop] desc, [id] desc limit {1},{2}", whereString, (currentPage - 1) * pageSize, pageSize);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                return SqliteHelper.Instance.ConvertToList<lb_blog>(reader);
            }
        }

        /// <summary>
        /// Finds the posts whose ids are nearest below and above id, filling in only id and title.
        /// Both sides start as empty lb_blog objects, so a neighbour that does not exist, as for
        /// the first or last post, comes back as a default entity. The subqueries ignore state, so
        /// hidden posts can be neighbours.
        /// </summary>
        public Pair<lb_blog, lb_blog> GetAbout(IDbProvider provider, int id)
        {
            // The query returns zero, one or two rows: the MAX id below id and the MIN id above
            // it. For example, with ids 3, 5 and 8 and id 5, the rows are 3 and 8.
            string sql = string.Format("select id,title from [lb_blog] where [id] = (select MAX([id]) from [lb_blog] where [id]<{0}) or [id] = (select MIN([id]) from [lb_blog] where [id]>{0})", id);
            Pair<lb_blog, lb_blog> result = new Pair<lb_blog, lb_blog>();
            result.First = new lb_blog();
            result.Second = new lb_blog();
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                // A single row could be either neighbour, so its id is compared with id to choose
                // a side. For example, id 8 with only post 5 below puts row 5 into First.
                if (reader.Read())
                {
                    int readid = Convert.ToInt32(reader["id"]);
                    if (readid > id)
                    {
                        result.Second.id = Convert.ToInt32(reader["id"]);
                        result.Second.title = Convert.ToString(reader["title"]);
                    }
                    else
                    {
                        result.First.id = Convert.ToInt32(reader["id"]);
                        result.First.title = Convert.ToString(reader["title"]);
                    }
                }

                // A second row, when present, is always stored in Second.
                if (reader.Read())
                {
                    result.Second.id = Convert.ToInt32(reader["id"]);
                    result.Second.title = Convert.ToString(reader["title"]);
                }
            }
            return result;
        }

        public IList<int> GetWriteDays(IDbProvider provider, int year, int month)
        {
            // 存储结果
            IList<int> result = new List<int>();

            // Only shown posts count. strftime takes year and month from the stored time as it
            // is. {1:D2} pads the month to two digits, so 3 becomes 03
            // to match what %m produces.
            string sql = string.Format("select [id],[posttime] from [lb_blog] where [isshow]=1 and strftime('%Y',[posttime])='{0}' and strftime('%m',[posttime])='{1:D2}'", year, month);
            using (IDataReader reader = SqliteHelper.Instance.ExecuteDataReader(provider, sql))
            {
                while (reader.Read())
                {
                    // One entry is added per post, so a day with two posts appears twice. The day
                    // is taken from posttime as returned, through Convert.ToDateTime.
                    result.Add(Convert.ToDateTime(reader["posttime"]).Day);
                }
            }

            return result;
        }

        #endregion

        #region 私有函数

        /// <summary>
        /// Doubles each single quote so the value stays within its quoted literal, and returns null
        /// for null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds one condition for each BlogState flag set in selectState and joins them with and,
        /// in the fixed order show, hidden, lock, unlock, top, untop. For example, Show | UnLock
        /// gives [isshow]=1 and [islock]=0. No flags give an empty string.
        /// </summary>
        private string CreateWhereString(BlogState selectState)
        {
            string result = string.Empty;
            List<string> collection = new List<string>();
            // Each test requires every bit of that flag to be set in selectState, not just some of
            // them.
            if ((BlogState.Show & selectState) == BlogState.Show)
            {
                collection.Add("[isshow]=1");
            }
            if ((BlogState.UnShow & selectState) == BlogState.UnShow)
            {
                collection.Add("[isshow]=0");
            }
            if ((BlogState.Lock & selectState) == BlogState.Lock)
            {
                collection.Add("[islock]=1");
            }
            if ((BlogState.UnLock & selectState) == BlogState.UnLock)
            {
                collection.Add("[islock]=0");
            }
            if ((BlogState.Top & selectState) == BlogState.Top)
            {
                collection.Add("[istop]=1");
            }
            if ((BlogState.UnTop & selectState) == BlogState.UnTop)
            {
                collection.Add("[istop]=0");
            }
            if (collection.Count > 0)
            {
                foreach (string str in collection)
                {
                    // The first condition starts the string, and each later one is appended after
                    // and.
                    if (string.IsNullOrEmpty(result))
                        result = str;
                    else
                        result = result + " and " + str;
                }
            }

            return result;
        }

        private string CreateWhereStringWithWhere(BlogState selectState)
        {
            // The where keyword is added only when there is a condition, so an empty state leaves
            // the count unfiltered.
            string whereString = CreateWhereString(selectState);
            if (!string.IsNullOrEmpty(whereString))
                return "where " + whereString;
            else
                return string.Empty;
        }

        private string CreateWhereString(BlogState selectState, string innserWhereString)
        {
            // Appends the inner condition after the state conditions with and. For example, Show
            // with [categoryid]=4 gives [isshow]=1 and [categoryid]=4, while an empty state
            // returns the inner condition alone.
            string whereString = CreateWhereString(selectState);
            if (string.IsNullOrEmpty(whereString))
                whereString = innserWhereString;
            else
                whereString = whereString + " and " + innserWhereString;

            return whereString;
        }

        private string CreateWhereStringWithWhere(BlogState selectState, string innserWhereString)
        {
            // Given a non-empty inner condition, the result is never empty, so the where keyword
            // is always added.
            string whereString = CreateWhereString(selectState, innserWhereString);
            if (!string.IsNullOrEmpty(whereString))
                return "where " + whereString;
            else
                return string.Empty;
        }

        #endregion
    }
}
