/*
 * Reads and writes trackback rows in the [lb_track] table of a SQL Server database. Every method
 * builds a SQL string and runs it through SqlHelper.Instance on the IDbProvider passed in, and the
 * class itself holds no state between calls. Filters and deletes put the integer ID straight into
 * the SQL text. Insert and Update let SqlHelper generate both the statement and its parameters
 * from the entity. Reads turn an open data reader into entities inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Data.SqlServer
{
	/// <summary>
	/// sql数据库的引用追踪数据接口实现，请保证该实现为单体
	/// </summary>
	public sealed class SqlTrack : ITrack
	{
		#region ITrack 成员

		/// <summary>
		/// 获取引用追踪项数
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <returns></returns>
		public int Count(IDbProvider provider)
		{
			string sql = "select count([id]) from [lb_track]";
			// ExecuteScalar returns an object, so Convert.ToInt32 turns the count result into an
			// int.
			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		/// <summary>
		/// 获取指定日志上的引用追踪项数
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="blogID">日志ID</param>
		/// <returns></returns>
		public int CountFromBlogID(IDbProvider provider, int blogID)
		{
			// The int is formatted into the SQL text, so blogID 5 gives "where [blogid]=5".
			string sql = string.Format("select count([id]) from [lb_track] where [blogid]={0}", blogID);
			return Convert.ToInt32(SqlHelper.Instance.ExecuteScalar(provider, sql));
		}

		/// <summary>
		/// 向数据库插入一条新的引用追踪
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="track">引用追踪实体</param>
		public void Insert(IDbProvider provider, lb_track track)
		{
			IDataParameter[] ps;
			// CreateInsertSql fills ps through its out parameter, and the SQL text is only
			// complete when it is run together with that same array on the next line.
			string sql = SqlHelper.Instance.CreateInsertSql(track, out ps);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, ps);
		}

		/// <summary>
		/// 向数据库更新指定的引用追踪
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="track">引用追踪实体</param>
		public void Update(IDbProvider provider, lb_track track)
		{
			IDataParameter[] ps;
			// As with Insert, the generated update statement and its parameters must be passed to
			// ExecuteNonQuery together.
			string sql = SqlHelper.Instance.CreateUpdateSql(track, out ps);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql, ps);
		}

		/// <summary>
		/// 从数据库删除指定ID的引用追踪项
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="id">待删除的目标引用追踪的ID</param>
		public void Delete(IDbProvider provider, int id)
		{
			// An ID that matches no row deletes nothing, and no error is raised here.
			string sql = string.Format("delete from [lb_track] where [id]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		/// <summary>
		/// 从数据库删除指定日志上的所有引用追踪项
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="id">目标日志ID</param>
		public void DeleteFromBlogID(IDbProvider provider, int id)
		{
			string sql = string.Format("delete from [lb_track] where [blogid]={0}", id);

			SqlHelper.Instance.ExecuteNonQuery(provider, sql);
		}

		/// <summary>
		/// 获取指定引用追踪项
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="id">引用追踪项ID</param>
		/// <returns></returns>
		public lb_track Get(IDbProvider provider, int id)
		{
			string sql = string.Format("select * from [lb_track] where [id]={0}", id);

			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				// The entity is built while the reader is still open, before the using block
				// disposes it.
				return SqlHelper.Instance.ConvertToEntity<lb_track>(reader);
			}
		}

		/// <summary>
		/// 按分页条件获取引用追踪集合
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="pageSize">每页项数</param>
		/// <param name="currentPage">页索引,从1开始</param>
		/// <returns></returns>
		public IList<lb_track> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			// A page index below 1 is clamped, so 0 or -3 both request page 1.
			if (currentPage < 1) currentPage = 1;
			// Passes string.Empty as the condition where the blog overload passes a [blogid]
			// filter, so rows from all blogs are paged, keyed on [id] and ordered newest ID first.
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_track]", string.Empty, "[id]", "order by [id] desc");

			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				// The list is filled from the open reader before it is disposed.
				return SqlHelper.Instance.ConvertToList<lb_track>(reader);
			}
		}

		/// <summary>
		/// 获取指定日志的所有引用追踪项
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="blogID">日志ID</param>
		/// <returns></returns>
		public IList<lb_track> GetFromBlogID(IDbProvider provider,int blogID)
		{
			// Returns every trackback for the blog in one unpaged list, highest ID first.
			string sql = string.Format("select * from [lb_track] where [blogid]={0} order by [id] desc", blogID);

			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_track>(reader);
			}
		}

		/// <summary>
		/// 获取从指定日志上按分页条件获取引用追踪集合
		/// </summary>
		/// <param name="provider">数据访问提供者</param>
		/// <param name="blogID">目标日志ID</param>
		/// <param name="pageSize">每页项数</param>
		/// <param name="currentPage">页索引，从1开始</param>
		/// <returns></returns>
		public IList<lb_track> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage)
		{
			if (currentPage < 1) currentPage = 1;
			// For blogID 5 the condition text is "[blogid]=5", and the rest of the paging
			// arguments match the unfiltered overload.
			string sql = PageHelper.BuildPageSql(pageSize, currentPage, "*", "[lb_track]", string.Format("[blogid]={0}", blogID), "[id]", " order by [id] desc");

			using (IDataReader reader = SqlHelper.Instance.ExecuteDataReader(provider, sql))
			{
				return SqlHelper.Instance.ConvertToList<lb_track>(reader);
			}
		}
		#endregion
	}
}
