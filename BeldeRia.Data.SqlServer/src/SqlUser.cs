/*
 * Provides data access for [lb_user] and, in the paged "All" queries, for its [lb_userinfo] rows
 * joined on userid. Single-table reads map rows through SqlHelper, while GetAll and SearchAll
 * build their SQL with PageHelper and map the joined columns by hand in ReadAll. Name filters are
 * quoted with SafeSql, and the LIKE searches wrap the name in % so it can match anywhere in
 * [name]. The count methods use the same conditions as their paged lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Data.SqlServer
{
	public sealed class SqlUser : IUser
	{
		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_user]";

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public int CountForSearch(IDbProvider provider, string searchName)
		{
			// For searchName "an" the condition is [name] like '%an%', which matches names that
			// contain "an" anywhere.
			string sql = string.Format("select count([id]) from [lb_user]" + " where [name] like '%{0}%'", SafeSql(searchName));

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public int CountForTypeID(IDbProvider provider, int typeid)
		{
			string sql = string.Format("select count([id]) from [lb_user]" + " where [typeid]={0}", typeid);

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		public int Insert(IDbProvider provider, lb_user user)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateInsertSql(user, out pars);
			// Appending select @@identity makes the same batch return the identity value the
			// insert generated. ExecuteScalar hands that value back, and Convert.ToInt32 turns it
			// into the new user's id.
			sql += ";select @@identity;";

			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql, pars));
		}

		public void Update(IDbProvider provider, lb_user user)
		{
			IDataParameter[] pars = null;
			string sql = SqlHelper.Instance.CreateUpdateSql(user, out pars);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, pars);
		}

		public void Delete(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_user] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public void Delete(IDbProvider provider, string name)
		{
			// Removes the user by exact name, with SafeSql doubling single quotes so the name
			// stays inside the literal.
			string sql = string.Format("delete from [lb_user] where [name]='{0}'", SafeSql(name));

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		public lb_user Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_user] where [id]={0}", id);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_user>(idr);
			}
		}

		public lb_user Get(IDbProvider provider, string name)
		{
			string sql = string.Format("select * from [lb_user] where [name]='{0}'", SafeSql(name));

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToEntity<lb_user>(idr);
			}
		}

		public IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;
			string sql = PageHelper.BuildPageSql(pageSize, currentPage,
				"*", "[lb_user]", string.Empty, "[id]", "order by [id] desc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_user>(idr);
			}
		}

		public IList<lb_user> GetFromTypeID(IDbProvider provider, int typeid)
		{
			// There is no paging and no order by, so rows come in whatever order the server
			// returns them.
			string sql = string.Format("select * from [lb_user] where [typeid]={0}", typeid);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_user>(idr);
			}
		}

		public IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;
			// This is the paged counterpart of GetFromTypeID, newest id first, and it matches
			// CountForTypeID.
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_user]", string.Format("[typeid]={0}", typeid),
				"[id]", "order by [id] desc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_user>(idr);
			}
		}

		public IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_user]",
				string.Format("[name] like '%{0}%'", SafeSql(searchName)), "[id]", "order by [id] desc");
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_user>(idr);
			}
		}

		public IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;

			// b.id is selected again as infoid so the userinfo row's id can be told apart from the
			// user's own id column. ReadAll also uses it to detect whether the left join found a
			// match.
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*,b.id as infoid",
				"[lb_user] as a left join [lb_userinfo] as b on b.userid=a.id", string.Empty, "a.id",
				"order by a.id desc");

			return ReadAll(provider, sql);
		}

		public IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;

			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*,b.id as infoid",
				"[lb_user] as a left join [lb_userinfo] as b on b.userid=a.id",
				string.Format("a.name like '%{0}%'", SafeSql(searchName)), "a.id", "order by a.id desc");

			return ReadAll(provider, sql);
		}

		/// <summary>
		/// Maps each joined row by column name into an lb_user with a nested lb_userinfo. userinfo
		/// is always a new object, and it keeps default values when infoid is DBNull, which is how
		/// the left join shows a user with no [lb_userinfo] row.
		/// </summary>
		private IList<lb_user> ReadAll(IDbProvider provider, string sql)
		{
			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				IList<lb_user> userList = new List<lb_user>();
				lb_user user = null;
				while (idr.Read())
				{
					user = new lb_user();
					user.id = Convert.ToInt32(idr["id"]);
					user.name = Convert.ToString(idr["name"]);
					user.password = Convert.ToString(idr["password"]);
					user.postnum = Convert.ToInt32(idr["postnum"]);
					user.typeid = Convert.ToInt32(idr["typeid"]);

					user.userinfo = new lb_userinfo();
					if (!Convert.IsDBNull(idr["infoid"]))
					{
						user.userinfo.answer = Convert.ToString(idr["answer"]);
						user.userinfo.birthday = Convert.ToDateTime(idr["birthday"]);
						user.userinfo.face = Convert.ToString(idr["face"]);
						user.userinfo.id = Convert.ToInt32(idr["infoid"]);
						user.userinfo.lastloginip = Convert.ToString(idr["lastloginip"]);
						user.userinfo.lastlogintime = Convert.ToDateTime(idr["lastlogintime"]);
						user.userinfo.mail = Convert.ToString(idr["mail"]);
						user.userinfo.nickname = Convert.ToString(idr["nickname"]);
						user.userinfo.question = Convert.ToString(idr["question"]);
						user.userinfo.regip = Convert.ToString(idr["regip"]);
						user.userinfo.regtime = Convert.ToDateTime(idr["regtime"]);
						user.userinfo.sex = Convert.ToInt16(idr["sex"]);
						user.userinfo.signature = Convert.ToString(idr["signature"]);
						user.userinfo.userid = Convert.ToInt32(idr["userid"]);
					}

					userList.Add(user);
				}
				return userList;
			}
		}

		public IList<string> GetMail(IDbProvider provider, int[] idArray)
		{
			//如果数据为空则直接返回
			if (idArray.Length <= 0) return new List<string>();

			StringBuilder sb = new StringBuilder(
				"select a.id,a.name,b.mail from [lb_user] as a left join [lb_userinfo] as b on b.userid=a.id where ");

			foreach (int id in idArray)
			{
				sb.AppendFormat("a.id={0} or ", id);
			}
			// Drops the trailing " or ", so for ids {3, 7} the condition becomes a.id=3 or a.id=7.
			sb.Remove(sb.Length - 4, 4);

			using (IDataReader idr = SqlHelper.Instance.ExecuteDataReader(provider, sb.ToString()))
			{
				IList<string> mailList = new List<string>();
				while (idr.Read())
				{
					// A user without an [lb_userinfo] row has a NULL mail, which Convert.ToString
					// turns into an empty string. The list follows the server's row order rather
					// than idArray, and a repeated id yields only one entry.
					mailList.Add(Convert.ToString(idr["mail"]));
				}
				return mailList;
			}
		}

		/// <summary>
		/// Doubles each single quote so a value like O'Neil can be placed between the quotes of a
		/// T-SQL literal. A null value is returned as null.
		/// </summary>
		private static string SafeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
