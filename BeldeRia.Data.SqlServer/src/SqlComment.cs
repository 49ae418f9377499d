/*
 * Queries and changes the [lb_comment] table, filtering by a CommentState flag value and, where a
 * blog id is given, by blog. Both counts and paged reads turn state into SQL through
 * CreateWhereString, so they use the same condition text. Paged reads pass that condition, the key
 * column and the ordering to PageHelper.BuildPageSql.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlComment : IComment
	{
		public int Count(IDbProvider provider, CommentState state)
		{
			string sql = "select count([id]) from [lb_comment]";
			sql += " where ";
			// For state Show this gives "... where 1=1 and [isshow]=1". When state carries none of
			// the four flags, the condition is just 1=1 and every row is counted.
			sql += CreateWhereString(state);

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public int Count(IDbProvider provider, int blogID, CommentState state)
		{
			string sql = string.Format("select count([id]) from [lb_comment] where [blogid]={0}", blogID);
			// An empty inner where is passed because the blog filter is already in the text, so
			// each flag clause is joined to it with " and".
			sql += CreateWhereString(state, string.Empty);

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public void Insert(IDbProvider provider, lb_comment comment)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateInsertSql(comment, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Update(IDbProvider provider, lb_comment comment)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(comment, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_comment] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public void DeleteFromBlogID(IDbProvider provider, int blogID)
		{
			string sql = string.Format("delete from [lb_comment] where [blogid]={0}", blogID);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_comment Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_comment] where [id]={0} order by [id] desc", id);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_comment>(idr);
			}
		}

		public IList<lb_comment> Get(IDbProvider provider, int pageSize, int currentPage, CommentState state)
		{
			// Page numbers below 1, such as 0 or -2, are read as page 1.
			if (currentPage < 1) currentPage = 1;
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_comment]",
				CreateWhereString(state), "[id]", " order by [id] desc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_comment>(idr);
			}
		}

		public IList<lb_comment> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage, CommentState state)
		{
			if (currentPage < 1) currentPage = 1;
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_comment]",
				CreateWhereString(state, string.Format("[blogid]={0}", blogID)), "[id]", " order by [id] asc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_comment>(idr);
			}
		}

		/// <summary>
		/// Appends one " and" clause after innerWhere for each flag found in state, so innerWhere
		/// must be a condition or the text before it must already end with one. If state carries
		/// both Show and NotShow, or both mail flags, both clauses are added and no row can match.
		/// </summary>
		private string CreateWhereString(CommentState state, string innerWhere)
		{
			StringBuilder sb = new StringBuilder(innerWhere);

			if ((CommentState.Show & state) == CommentState.Show)
			{
				sb.Append(" and [isshow]=1");
			}

			if ((CommentState.NotShow & state) == CommentState.NotShow)
			{
				sb.Append(" and [isshow]=0");
			}

			if ((CommentState.NotMailNew & state) == CommentState.NotMailNew)
			{
				sb.Append(" and [ismailnew]=0");
			}

			if ((CommentState.MailNew & state) == CommentState.MailNew)
			{
				sb.Append(" and [ismailnew]=1");
			}
			return sb.ToString();
		}

		private string CreateWhereString(CommentState state)
		{
			// "1=1" gives the appended " and" clauses a condition to attach to when there is no
			// other filter.
			return CreateWhereString(state, "1=1");
		}
	}
}
