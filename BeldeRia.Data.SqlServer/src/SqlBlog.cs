/*
 * Stores and queries blog posts in the [lb_blog] table on SQL Server. It counts, pages, searches,
 * inserts, updates and deletes posts, and adjusts their counters. Most queries are built as SQL
 * text. The private CreateWhereString helpers turn a BlogState flag value into column tests joined
 * with and, optionally followed by one extra condition on category, title, tags, user or a date
 * range. Text arguments go through EscapeSqlString before being placed inside quotes, while the
 * URL lookup and the insert and update paths use parameters. Every query runs on the caller's
 * IDbProvider, and every reader is disposed before the method returns.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
    /// <summary>
    /// Holds no fields, so a single instance can serve every caller, which is how SqlFactory hands
    /// it out.
    /// </summary>
    public sealed class SqlBlog : IBlog
    {
        #region CountBlog 的相关方法

        /// <summary>
        /// Counts posts using only the state flags. When no recognised flag bit is set, the where
        /// clause is empty and every row in [lb_blog] is counted.
        /// </summary>
        public int Count(IDbProvider provider, BlogState selectState)
        {
            string sql = string.Format(
                "select count([id]) from [lb_blog] {0}",
                CreateWhereStringWithWhere(selectState));

            return Convert.ToInt32(
                SqlHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// The category test follows any state conditions, so the where keyword is always present
        /// here.
        /// </summary>
        public int CountFromCategoryID(IDbProvider provider, int categoryid, BlogState selectState)
        {
            string sql = string.Format(
                "select count([id]) from [lb_blog] {0}",
                CreateWhereStringWithWhere(selectState, string.Format("[categoryid]={0}", categoryid)));

            return Convert.ToInt32(
                SqlHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// Quotes in the search text are doubled before it sits between the % wildcards, so O'Neil
        /// becomes like '%O''Neil%'. A null search string becomes empty, and the pattern '%%' then
        /// matches every non-null title.
        /// </summary>
        public int CountFromSearchTitle(IDbProvider provider, string searchString, BlogState selectState)
        {
            string sql = string.Format(
                "select count([id]) from [lb_blog] {0}",
                CreateWhereStringWithWhere(selectState, string.Format("[title] like '%{0}%'", EscapeSqlString(searchString))));

            return Convert.ToInt32(
                SqlHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// Matches the text anywhere inside the tags column, so searching for net also counts a
        /// post whose tags contain dotnet.
        /// </summary>
        public int CountFromSearchTags(IDbProvider provider, string searchTags, BlogState selectState)
        {
            string sql = string.Format(
                "select count([id]) from [lb_blog] {0}",
                CreateWhereStringWithWhere(selectState, string.Format("[tags] like '%{0}%'", EscapeSqlString(searchTags))));

            return Convert.ToInt32(
                SqlHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// Both times use the sortable s format (year-month-dayThour:minute:second). Because
        /// between includes both ends, a post at exactly endTime is counted.
        /// </summary>
        public int CountFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime, BlogState selectState)
        {
            string sql = string.Format(
                "select count([id]) from [lb_blog] {0}",
                CreateWhereStringWithWhere(selectState, string.Format("[posttime] between '{0:s}' and '{1:s}'", startTime, endTime)));

            return Convert.ToInt32(
                SqlHelper.Instance.ExecuteScalar(provider, sql));
        }

        /// <summary>
        /// Exact match on the poster name after quote doubling. The provider argument is named
        /// provder here and is passed on as it is.
        /// </summary>
        public int CountFromUser(IDbProvider provder, string postuser, BlogState selectState)
        {
            string sql = string.Format(
                "select count([id]) from [lb_blog] {0}",
                CreateWhereStringWithWhere(selectState, string.Format("[postuser]='{0}'", EscapeSqlString(postuser))));

            return Convert.ToInt32(
                SqlHelper.Instance.ExecuteScalar(provder, sql));
        }

        #endregion

        /// <summary>
        /// SqlHelper derives both the insert statement and its parameter array from the entity. The
        /// two must go to ExecuteNonQuery together, because the statement refers to the parameters
        /// generated with it.
        /// </summary>
        public void Insert(IDbProvider provider, lb_blog blog)
        {
            IDataParameter[] paramArray = null;
            string sql = SqlHelper.Instance.CreateInsertSql(blog, out paramArray);

            SqlHelper.Instance.ExecuteNonQuery(provider, sql, paramArray);
        }

        /// <summary>
        /// Same pattern as Insert. Which row is changed is decided by the statement CreateUpdateSql
        /// builds from blog.
        /// </summary>
        public void Update(IDbProvider provider, lb_blog blog)
        {
            IDataParameter[] paramArray = null;
            string sql = SqlHelper.Instance.CreateUpdateSql(blog, out paramArray);

            SqlHelper.Instance.ExecuteNonQuery(provider, sql, paramArray);
        }

        public void Delete(IDbProvider provider, int id)
        {
            string sql = string.Format(
                "delete from [lb_blog] where [id]={0}",
                id);

            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        /// <summary>
        /// Removes every post in the category in one statement. Only rows in [lb_blog] are
        /// affected, not the category itself.
        /// </summary>
        public void DeleteFromCategoryID(IDbProvider provider, int categoryid)
        {
            string sql = string.Format(
                "delete from [lb_blog] where [categoryid]={0}",
                categoryid);

            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

         /// <summary>
         /// Deletes all posts whose posttime falls in the inclusive range, with both bounds
         /// formatted as in CountFromDateTime.
         /// </summary>
         public void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime)
        {
            string sql = string.Format(
                "delete from [lb_blog] where [posttime] between '{0:s}' and '{1:s}'",
                startTime,endTime);

            SqlHelper.Instance.ExecuteNonQuery(provider, sql);
        }

        #region GetBlog 相关方法

         /// <summary>
         /// ConvertToEntity maps the reader to an lb_blog before the using block disposes the
         /// reader.
         /// </summary>
         public lb_blog Get(IDbProvider provider, int id)
         {
             string sql = string.Format(
                 "select * from [lb_blog] where [id]={0}",
                 id);

            using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                return SqlHelper.Instance.ConvertToEntity<lb_blog>(reader);
            }
         }

         /// <summary>
         /// The URL is sent as a VarChar(500) parameter rather than embedded in the text, so it
         /// needs no quote escaping.
         /// </summary>
         public lb_blog Get(IDbProvider provider, string url)
         {
             // 使用 URL 字段为参数
             string sql = "select * from [lb_blog] where [url]=@url";
             IDataParameter param = SqlHelper.Instance.CreateParameter("@url", DataType.VarChar, 500, url);

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql, param)) {
                 return SqlHelper.Instance.ConvertToEntity<lb_blog>(reader);
             }
         }

         /// <summary>
         /// Returns every post in the category, with no state filter and no paging.
         /// </summary>
         public IList<lb_blog> GetFromCategory(IDbProvider provider, int categoryid)
         {
             string sql = string.Format(
                 "select * from [lb_blog] where [categoryid]={0}",
                 categoryid);

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 return SqlHelper.Instance.ConvertToList<lb_blog>(reader);
             }
         }

         /// <summary>
         /// A page below 1 is raised to 1; pageSize is passed on unchanged. Posts with istop set
         /// come first, then higher ids, and [id] is the key column given to BuildPageSql.
         /// </summary>
         public IList<lb_blog> Get(IDbProvider provider, int pageSize, int currentPage, BlogState selectState)
         {
             if (currentPage < 1)
                 currentPage = 1;

             string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_blog]", CreateWhereString(selectState), "[id]", " order by [istop] desc, [id] desc");
                     
             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 return SqlHelper.Instance.ConvertToList<lb_blog>(reader);
             }
         }

        

         /// <summary>
         /// Same paging and ordering as the previous overload, with the category test appended
         /// after the state conditions.
         /// </summary>
         public IList<lb_blog> Get(IDbProvider provider, int categoryid, int pageSize, int currentPage, BlogState selectState)
         {
             if (currentPage < 1)
                 currentPage = 1;

             string sql = PageHelper.BuildPageSql(
                 pageSize,
                 currentPage,
                 "*",
                 "[lb_blog]",
                 CreateWhereString(selectState, string.Format("[categoryid]={0}", categoryid)),
                 "[id]",
                 " order by [istop] desc, [id] desc");

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 return SqlHelper.Instance.ConvertToList<lb_blog>(reader);
             }
         }

         /// <summary>
         /// Pages posts whose posttime lies between startTime and endTime, both ends included.
         /// </summary>
         public IList<lb_blog> Get(IDbProvider provider, DateTime startTime, DateTime endTime, int pageSize, int currentPage, BlogState selectState)
         {
             if (currentPage < 1)
                 currentPage = 1;

             string sql = PageHelper.BuildPageSql(
                 pageSize,
                 currentPage,
                 "*",
                 "[lb_blog]",
                 CreateWhereString(selectState, string.Format("[posttime] between '{0:s}' and '{1:s}'", startTime, endTime)),
                 "[id]",
                 " order by [istop] desc, [id] desc");

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 return SqlHelper.Instance.ConvertToList<lb_blog>(reader);
             }
         }

         /// <summary>
         /// Uses the same condition as CountFromSearchTitle with the same arguments, so the count
         /// and the pages agree on which posts exist.
         /// </summary>
         public IList<lb_blog> SearchFromTitle(IDbProvider provider, string searchString, int pageSize, int currentPage, BlogState selectState)
         {
             if (currentPage < 1)
                 currentPage = 1;

             // 标题模糊匹配
             string sql = PageHelper.BuildPageSql(
                 pageSize,
                 currentPage,
                 "*",
                 "[lb_blog]",
                 CreateWhereString(selectState, string.Format("[title] like '%{0}%'", EscapeSqlString(searchString))),
                 "[id]",
                 " order by [istop] desc, [id] desc");

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 return SqlHelper.Instance.ConvertToList<lb_blog>(reader);
             }
         }

         /// <summary>
         /// Paged counterpart of CountFromSearchTags, built from the identical tag condition.
         /// </summary>
         public IList<lb_blog> SearchFromTags(IDbProvider provider, string searchTags, int pageSize, int currentPage, BlogState selectState)
         {
             if (currentPage < 1)
                 currentPage = 1;

             string sql = PageHelper.BuildPageSql(
                 pageSize,
                 currentPage,
                 "*",
                 "[lb_blog]",
                 CreateWhereString(selectState, string.Format("[tags] like '%{0}%'", EscapeSqlString(searchTags))),
                 "[id]",
                 " order by [istop] desc, [id] desc");

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 return SqlHelper.Instance.ConvertToList<lb_blog>(reader);
             }
         }

         /// <summary>
         /// Paged counterpart of CountFromUser, with the poster name escaped the same way.
         /// </summary>
         public IList<lb_blog> GetFromUser(IDbProvider provider, string postuser, int pageSize, int currentPage, BlogState selectState)
         {
             if (currentPage < 1)
                 currentPage = 1;

             string sql = PageHelper.BuildPageSql(
                 pageSize,
                 currentPage,
                 "*",
                 "[lb_blog]",
                 CreateWhereString(selectState, string.Format("[postuser]='{0}'", EscapeSqlString(postuser))),
                 "[id]",
                 " order by [istop] desc, [id] desc");

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 return SqlHelper.Instance.ConvertToList<lb_blog>(reader);
             }
         }

         /// <summary>
         /// Finds the neighbours of a post: the largest id below id and the smallest id above it.
         /// Each neighbour comes with only id and title. A missing neighbour is left as the freshly
         /// constructed lb_blog. With ids 3, 5 and 8 and id 5, First is 3 and Second is 8. With id
         /// 3, First stays empty and Second is 5.
         /// </summary>
         public Pair<lb_blog, lb_blog> GetAbout(IDbProvider provider, int id)
         {
            string sql = string.Format(
                "select id,title from [lb_blog] where [id] = (select MAX([id]) from [lb_blog] where [id]<{0}) or [id] = (select MIN([id]) from [lb_blog] where [id]>{0}) order by [id]", 
                id);

            Pair<lb_blog, lb_blog> pair = new Pair<lb_blog, lb_blog>();
            pair.First = new lb_blog();
            pair.Second = new lb_blog();

            using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
            {        
                // Rows come back in id order, so the first row is the previous post unless no
                // smaller id exists. Comparing with id decides which slot it fills.
                if (reader.Read()) {
                    int tmp = Convert.ToInt32(reader["id"]);
                    if (tmp > id) {
                        pair.Second.id = Convert.ToInt32(reader["id"]);
                        pair.Second.title = Convert.ToString(reader["title"]);
                    }
                    else 
                    {
                        pair.First.id = Convert.ToInt32(reader["id"]);
                        pair.First.title = Convert.ToString(reader["title"]);
                    }
                }

                // A second row can only be the next post, because the previous one always sorts
                // before it.
                if (reader.Read())
                {
                    pair.Second.id = Convert.ToInt32(reader["id"]);
                    pair.Second.title = Convert.ToString(reader["title"]);
                }
            }                
            return pair;
         }

         /// <summary>
         /// Returns the day of month of every visible post in the month, one entry per post, so a
         /// day with three posts appears three times. There is no order by, so the order is
         /// whatever the database returns.
         /// </summary>
         public IList<int> GetWriteDays(IDbProvider provider, int year, int month)
         {
             IList<int> result = new List<int>();
             string sql = string.Format("select [id],[posttime] from [lb_blog] where [isshow]=1 and year([posttime])={0} and month([posttime])={1}", year, month);

             using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql)) {
                 while (reader.Read()) {
                     result.Add(Convert.ToDateTime(reader["posttime"]).Day);
                 }
             }
             return result;
         }

        #endregion

         /// <summary>
         /// The increment happens inside the update statement, so the current count is never read
         /// here. A negative num lowers the count.
         /// </summary>
         public void AddHits(IDbProvider provider, int id, int num)
         {
             string sql = string.Format(
                 "update [lb_blog] set [hits]=[hits]+{0} where [id]={1}",
                 num,
                 id);

             SqlHelper.Instance.ExecuteNonQuery(provider, sql);
         }

         /// <summary>
         /// Same single-statement adjustment as AddHits, applied to commentnum.
         /// </summary>
         public void AddCommentNum(IDbProvider provider, int id, int num)
         {
             string sql = string.Format(
                 "update [lb_blog] set [commentnum]=[commentnum]+{0} where [id]={1}",
                 num,
                 id);

             SqlHelper.Instance.ExecuteNonQuery(provider, sql);
         }

         /// <summary>
         /// Same single-statement adjustment as AddHits, applied to tracknum.
         /// </summary>
         public void AddTrackNum(IDbProvider provider, int id, int num)
         {
             string sql = string.Format(
                 "update [lb_blog] set [tracknum]=[tracknum]+{0} where [id]={1}",
                 num,
                 id);

             SqlHelper.Instance.ExecuteNonQuery(provider, sql);
         }
        #region 模糊查询所需要的相关私有方法

        /// <summary>
        /// Translates flag bits into column tests: 1 and 16 test isshow, 65536 and 1048576 test
        /// islock, and 256 and 4096 test istop. Setting both bits of a pair, such as 1 and 16, adds
        /// both tests, and the result then matches no row.
        /// </summary>
        private string CreateWhereString(BlogState selectState)
        {
            string result = string.Empty;
            List<string> temp = new List<string>();

            if ((((int)selectState) & 1) == 1)
                temp.Add("[isshow]=1");

            if ((((int)selectState) & 16) == 16)
                temp.Add("[isshow]=0");

            if ((((int)selectState) & 65536) == 65536)
                temp.Add("[islock]=1");

            if ((((int)selectState) & 1048576) == 1048576)
                temp.Add("[islock]=0");

            if ((((int)selectState) & 256) == 256)
                temp.Add("[istop]=1");

            if ((((int)selectState) & 4096) == 4096)
                temp.Add("[istop]=0");


            // Joins the tests with " and " in the order they were checked. For a value of 257,
            // that is bits 1 and 256, the result is "[isshow]=1 and [istop]=1".
            if (temp.Count > 0)
            {
                foreach (string single in temp)
                {
                    if (string.IsNullOrEmpty(result))
                        result = single;
                    else
                        result += " and " + single;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the where keyword only when there are conditions, so an empty result leaves the
        /// statement unfiltered.
        /// </summary>
        private string CreateWhereStringWithWhere(BlogState selectState)
        {
            string temp = CreateWhereString(selectState);
            if (!string.IsNullOrEmpty(temp))
                return "where " + temp;
            else
                return string.Empty;
        }

        /// <summary>
        /// With no state conditions, the extra condition stands alone. Otherwise it is appended, so
        /// flag 1 with category 3 gives "[isshow]=1 and [categoryid]=3".
        /// </summary>
        private string CreateWhereString(BlogState selectState, string innserWhereString)
        {
            string temp = CreateWhereString(selectState);
            if (string.IsNullOrEmpty(temp))
                temp = innserWhereString;
            else
                temp += " and " + innserWhereString;

            return temp;
        }

        /// <summary>
        /// Every caller passes a non-empty extra condition, so in practice this returns a clause
        /// starting with "where ".
        /// </summary>
        private string CreateWhereStringWithWhere(BlogState selectState, string innserWhereString)
        {
            string temp = CreateWhereString(selectState, innserWhereString);
            if (!string.IsNullOrEmpty(temp))
                return "where " + temp;
            else
                return string.Empty;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal. Null becomes
        /// an empty string.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            if (value == null)
                return string.Empty;
            return value.Replace("'", "''");
        }
        #endregion

       
    }
}
