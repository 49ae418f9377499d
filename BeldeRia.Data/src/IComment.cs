using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

	/// <summary>
	/// 留言回应数据操作接口协议
	/// </summary>
	public interface IComment {

		/// <summary>
		/// 计算数量
		/// </summary>
		/// <param name="state">状态</param>
		int Count(IDbProvider provider, CommentState state);

		/// <summary>
		/// 计算数量
		/// </summary>
		/// <param name="blogID">文章编号</param>
		/// <param name="state">状态</param>
		int Count(IDbProvider provider, int blogID, CommentState state);

		/// <summary>
		/// 插入数据
		/// </summary>
		/// <param name="comment">留言回应实体</param>
		void Insert(IDbProvider provider, lb_comment comment);

		/// <summary>
		/// 更新数据
		/// </summary>
		/// <param name="comment">留言回应实体</param>
		void Update(IDbProvider provider, lb_comment comment);

		/// <summary>
		/// 根据编号删除数据
		/// </summary>
		/// <param name="id">编号</param>
		void Delete(IDbProvider provider, int id);

		/// <summary>
		/// 根据文章编号删除数据
		/// </summary>
		/// <param name="blogID">文章编号</param>
		void DeleteFromBlogID(IDbProvider provider, int blogID);

		/// <summary>
		/// 根据编号获取数据
		/// </summary>
		/// <param name="id">编号</param>
		lb_comment Get(IDbProvider provider, int id);

		/// <summary>
		/// 获取一组数据
		/// </summary>
		/// <param name="pageSize">页面尺寸</param>
		/// <param name="currentPage">当前页</param>
		/// <param name="state">状态</param>
		IList<lb_comment> Get(IDbProvider provider, int pageSize, int currentPage, CommentState state);

		/// <summary>
		/// 根据文章编号获取一组数据
		/// </summary>
		/// <param name="blogID">文章编号</param>
		/// <param name="pageSize">页面尺寸</param>
		/// <param name="currentPage">当前页</param>
		/// <param name="state">状态</param>
		IList<lb_comment> GetFromBlogID(IDbProvider provider, int blogID, int pageSize, int currentPage, CommentState state);
	}
}
