using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

	/// <summary>
	/// 文章类型数据操作接口协议
	/// </summary>
	public interface ICategory {

		/// <summary>
		/// 计算记录数
		/// </summary>
		int Count(IDbProvider provider);

		/// <summary>
		/// 插入一条记录
		/// </summary>
		/// <param name="category">记录实体</param>
		void Insert(IDbProvider provider, lb_category category);

		/// <summary>
		/// 更新一条记录
		/// </summary>
		/// <param name="category">记录实体</param>
		void Update(IDbProvider provider, lb_category category);

		/// <summary>
		/// 根据编号删除一条记录
		/// </summary>
		/// <param name="id">编号</param>
		void Delete(IDbProvider provider, int id);

		/// <summary>
		/// 根据编号获取记录
		/// </summary>
		/// <param name="id">编号</param>
		lb_category Get(IDbProvider provider, int id);

		/// <summary>
		/// 获取记录组
		/// </summary>
		IList<lb_category> Get(IDbProvider provider);

	}
}
