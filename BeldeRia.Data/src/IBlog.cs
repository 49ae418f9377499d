using System;
using System.Collections.Generic;
using BeldeRia.Entity;
using BeldeRia.Utility;

namespace BeldeRia.Data {

	/// <summary>
	/// 博客页面数据操作接口协议
	/// </summary>
	public interface IBlog {

		/// <summary>
		/// 记录计数
		/// </summary>
		/// <param name="selectState">选择状态</param>
		int Count(IDbProvider provider, BlogState selectState);

        /// <summary>
        /// 根据类型编号进行记录计数
        /// </summary>
        /// <param name="categoryid">类型编号</param>
        int CountFromCategoryID(IDbProvider provider, int categoryid, BlogState selectState);

		/// <summary>
		/// 根据查询字符串计数
		/// </summary>
		/// <param name="searchString">查询字符串</param>
		/// <param name="selectState">选择状态</param>
		int CountFromSearchTitle(IDbProvider provider, string searchString, BlogState selectState);

		/// <summary>
		/// 根据查询标签计数
		/// </summary>
		/// <param name="searchTags">查询标签</param>
        /// <param name="selectState">选择状态</param>
		int CountFromSearchTags(IDbProvider provider, string searchTags, BlogState selectState);

		/// <summary>
		/// 根据日期计数
		/// </summary>
		/// <param name="startTime">开始时间</param>
		/// <param name="endTime">结束时间</param>
		/// <param name="selectState">选择状态</param>
		int CountFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime, BlogState selectState);

		/// <summary>
		/// 根据用户计算记录数
		/// </summary>
		/// <param name="postuser">发表用户</param>
		/// <param name="selectState">选择状态</param>
		int CountFromUser(IDbProvider provder, string postuser, BlogState selectState);

		/// <summary>
		/// 插入博客
		/// </summary>
		/// <param name="blog">博客实体</param>
		void Insert(IDbProvider provider, lb_blog blog);

		/// <summary>
		/// 更新博客
		/// </summary>
		/// <param name="blog">博客实体</param>
		void Update(IDbProvider provider, lb_blog blog);

		/// <summary>
		/// 根据编号删除一篇博客
		/// </summary>
		/// <param name="id">编号</param>
		void Delete(IDbProvider provider, int id);

		/// <summary>
		/// 根据类型编号删除博客列表
		/// </summary>
		/// <param name="categoryid">类型编号</param>
		void DeleteFromCategoryID(IDbProvider provider, int categoryid);

		/// <summary>
		/// 根据日期删除一组博客
		/// </summary>
		/// <param name="startTime">开始时间</param>
		/// <param name="endTime">结束时间</param>
		void DeleteFromDateTime(IDbProvider provider, DateTime startTime, DateTime endTime);

		/// <summary>
		/// 根据编号获取博客
		/// </summary>
		/// <param name="id">编号</param>
		lb_blog Get(IDbProvider provider, int id);

		/// <summary>
		/// 获取所有博客
		/// </summary>
		/// <param name="pageSize">当前尺寸</param>
		/// <param name="currentPage">当前页</param>
        /// <param name="selectState">选择状态</param>
        IList<lb_blog> Get(IDbProvider provider, int pageSize, int currentPage, BlogState selectState);

		/// <summary>
		/// 根据类型编号获取博客
		/// </summary>
        /// <param name="categoryid">类型编号</param>
        /// <param name="pageSize">当前尺寸</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="selectState">选择状态</param>
        IList<lb_blog> Get(IDbProvider provider, int categoryid, int pageSize, int currentPage, BlogState selectState);

		/// <summary>
		/// 根据日期获取博客
		/// </summary>
		/// <param name="startTime">开始日志</param>
		/// <param name="endTime">结束日志</param>
        /// <param name="pageSize">当前尺寸</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="selectState">选择状态</param>
        IList<lb_blog> Get(IDbProvider provider, DateTime startTime, DateTime endTime, int pageSize, int currentPage, BlogState selectState);

		/// <summary>
		/// 根据查询字符串获取博客
		/// </summary>
		/// <param name="searchString">查询字符串</param>
        /// <param name="pageSize">当前尺寸</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="selectState">选择状态</param>
        IList<lb_blog> SearchFromTitle(IDbProvider provider, string searchString, int pageSize, int currentPage, BlogState selectState);

		/// <summary>
		/// 根据查询标签获取博客
		/// </summary>
        /// <param name="searchTags">查询标签</param>
        /// <param name="pageSize">当前尺寸</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="selectState">选择状态</param>
        IList<lb_blog> SearchFromTags(IDbProvider provider, string searchTags, int pageSize, int currentPage, BlogState selectState);

		/// <summary>
		/// 根据发表用户获取博客
		/// </summary>
		/// <param name="postuser">发表用户</param>
        IList<lb_blog> GetFromUser(IDbProvider provider, string postuser, int pageSize, int currentPage, BlogState selectState);

        /// <summary>
        /// 根据类型编号获取记录组
        /// </summary>
        /// <param name="categoryid">类型编号</param>
        IList<lb_blog> GetFromCategory(IDbProvider provider, int categoryid);

        /// <summary>
        /// 获取前后文章
        /// </summary>
        /// <param name="id">文章编号</param>
        Pair<lb_blog, lb_blog> GetAbout(IDbProvider provider, int id);

		/// <summary>
		/// 根据年月获取有记录的天
		/// </summary>
		/// <param name="year">年</param>
		/// <param name="month">月</param>
		IList<int> GetWriteDays(IDbProvider provider, int year, int month);

	}
}
