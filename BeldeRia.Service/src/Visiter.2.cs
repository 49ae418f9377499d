using System;
using System.Collections.Generic;
using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Data.ProviderManager;

namespace BeldeRia.Service
{
	#region Visiter
	/// <summary>
	/// 表示访问者
	/// </summary>
	public static class Visiter
	{
		#region Methods

		#region Count
		/// <summary>
		/// 获取访问日志的数目
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <returns></returns>
		public static int Count(IDbProvider provider)
		{
			return Factory.Visiter.Count(provider);
		}
		#endregion

		#region Get
		/// <summary>
		/// 获取访问日志的信息
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="id">访问日志的ID</param>
		/// <returns></returns>
		public static lb_visiter Get(IDbProvider provider, int id)
		{
			return Factory.Visiter.Get(provider, id);
		}

		/// <summary>
		/// 获取访问日志的信息列表
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="pageSize">此页的数目</param>
		/// <param name="currentPage">当前页</param>
		/// <returns>访问日志的信息列表</returns>
		public static IList<lb_visiter> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			return Factory.Visiter.Get(provider, pageSize, currentPage);
		}
		#endregion

		#region Insert
		/// <summary>
		/// 插入新的访问日志的信息
		/// </summary>
		/// <param name="provider">提供器</param>
		/// <param name="visiter">访问日志的信息</param>
		public static void Insert(IDbProvider provider, lb_visiter visiter)
		{
			Factory.Visiter.Insert(provider, visiter);
		}
		#endregion
			
		#endregion
	}
	#endregion
}
