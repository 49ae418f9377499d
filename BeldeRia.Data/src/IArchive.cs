using System.Collections.Generic;
using BeldeRia.Entity;

namespace BeldeRia.Data {

	/// <summary>
	/// 文章记录数据操作接口协议
	/// </summary>
	public interface IArchive {

		/// <summary>
		/// 计算记录数
		/// </summary>
		int Count(IDbProvider provider);

		/// <summary>
		/// 插入记录
		/// </summary>
		/// <param name="archive">记录实体</param>
		void Insert(IDbProvider provider, lb_archive archive);

		/// <summary>
		/// 更新记录
		/// </summary>
		/// <param name="archive">记录实体</param>
		void Update(IDbProvider provider, lb_archive archive);

		/// <summary>
		/// 根据编号删除记录
		/// </summary>
		/// <param name="id">编号</param>
		void Delete(IDbProvider provider, int id);

		/// <summary>
		/// 根据年月删除记录数据
		/// </summary>
		/// <param name="year">年</param>
		/// <param name="month">月</param>
		void Delete(IDbProvider provider, int year, int month);

		/// <summary>
		/// 根据编号获取记录
		/// </summary>
		/// <param name="id">编号</param>
		lb_archive Get(IDbProvider provider, int id);

		/// <summary>
		/// 根据年月获取记录
		/// </summary>
		/// <param name="year">年</param>
		/// <param name="month">月</param>
		lb_archive Get(IDbProvider provider, int year, int month);

		/// <summary>
		/// 获取所有记录
		/// </summary>
		IList<lb_archive> Get(IDbProvider provider);

	}
}
