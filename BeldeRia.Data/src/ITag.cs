using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

	/// <summary>
	/// 标签数据数据操作接口协议
	/// </summary>
	public interface ITag {

		/// <summary>
		/// 计数
		/// </summary>
		int Count(IDbProvider provider);

		/// <summary>
		/// 插入记录
		/// </summary>
		/// <param name="tag">标签记录实体</param>
		void Insert(IDbProvider provider, lb_tag tag);

		/// <summary>
		/// 更新记录
		/// </summary>
		/// <param name="tag">标签记录实体</param>
		void Update(IDbProvider provider, lb_tag tag);

		/// <summary>
		/// 根据编号删除记录
		/// </summary>
		/// <param name="id">编号</param>
		void Delete(IDbProvider provider, int id);

		/// <summary>
		/// 根据标签名称删除记录
		/// </summary>
		/// <param name="tagName">标签名称</param>
		void Delete(IDbProvider provider, string tagName);

		/// <summary>
		/// 根据编号获得记录
		/// </summary>
		/// <param name="id">编号</param>
		lb_tag Get(IDbProvider provider, int id);

		/// <summary>
		/// 根据标签名称获得记录
		/// </summary>
		/// <param name="tagName">标签名称</param>
		lb_tag Get(IDbProvider provider, string tagName);

		/// <summary>
		/// 获取所有记录
		/// </summary>
		/// <param name="pageSize">页面尺寸</param>
		/// <param name="currentPage">当前页</param>
		IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage);

		/// <summary>
		/// 获取所有记录，根据标签"热度"排序
		/// </summary>
		/// <param name="pageSize">页面尺寸</param>
		/// <param name="currentPage">当前页</param>
		IList<lb_tag> GetOrderByHot(IDbProvider provider, int pageSize, int currentPage);

	}
}
