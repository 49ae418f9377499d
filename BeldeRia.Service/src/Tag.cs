using System;
using System.Collections.Generic;
using BeldeRia.Entity;
using BeldeRia.Data;
using BeldeRia.Utility;
using System.Linq;

namespace BeldeRia.Service
{
	/// <summary>
	/// 关键词
	/// </summary>
	public static class Tag
	{
		/// <summary>
		/// 获取全部标签数量
		/// </summary>
		/// <param name="provider">数据中间件</param>
		/// <returns>全部标签</returns>
		public static int Count(IDbProvider provider)
		{
			return ProviderManager.Factory.Tag.Count(provider);
		}

		/// <summary>
		/// 按ID获取标签
		/// </summary>
		/// <param name="provder">数据中间件</param>
		/// <param name="id">标签ID</param>
		/// <returns>标签数据实体</returns>
		public static lb_tag Get(IDbProvider provder,int id)
		{
			return ProviderManager.Factory.Tag.Get(provder, id);
		}

		/// <summary>
		/// 按名称获取标签
		/// </summary>
		/// <param name="provider">数据中间件</param>
		/// <param name="tagName">标签名</param>
		/// <returns>标签数据实体</returns>
		public static lb_tag Get(IDbProvider provider, string tagName)
		{
			return ProviderManager.Factory.Tag.Get(provider, tagName.SqlEncode());
		}

		/// <summary>
		/// 获取标签,按使用度排序
		/// </summary>
		/// <param name="provider">数据中间件</param>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页</param>
		/// <returns>数据集</returns>
		public static IList<lb_tag> GetOrderByHot(IDbProvider provider, int pageSize, int currentPage)
		{
			return ProviderManager.Factory.Tag.GetOrderByHot(provider, pageSize, currentPage);
		}

		/// <summary>
		/// 获取标签,按ID排序
		/// </summary>
		/// <param name="provider">数据中间件</param>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页</param>
		/// <returns>数据集</returns>
		public static IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			return ProviderManager.Factory.Tag.Get(provider, pageSize, currentPage);
		}

		/// <summary>
		/// 获取一组标签
		/// </summary>
		/// <param name="provider">数据中间件</param>
		/// <param name="tags">标签名，用逗号进行分割</param>
		/// <returns>标签数据集</returns>
		public static IList<lb_tag> GetSome(IDbProvider provider, string tags)
		{
			IList<lb_tag> list = new List<lb_tag>();
			string[] t = tags.Split(',');
			foreach (string tag in t)
			{
				if(tag.Length>0)list.Add(ProviderManager.Factory.Tag.Get(provider,tag.SqlEncode()));
			}
			return list;
		}

		/// <summary>
		/// 添加标签
		/// </summary>
		/// <param name="provider">数据中间件</param>
		internal static void Add(IDbProvider provider,string name,string intro)
		{
			lb_tag tag = Tag.Get(provider, name);
			if (tag == null)
			{
				tag = new lb_tag();
				tag.name = name;
				tag.intro = intro;
				tag.num = 1;
				ProviderManager.Factory.Tag.Insert(provider, tag);
			}
			else
			{
				tag.num += 1;
				ProviderManager.Factory.Tag.Update(provider, tag);
			}
		}

		/// <summary>
		/// 减少标签
		/// </summary>
		/// <param name="provider">数据中间件</param>
		/// <param name="name">要减少的名称</param>
		internal static void Reduce(IDbProvider provider,string name)
		{
			lb_tag tag = Tag.Get(provider, name);
			if (tag != null)
			{
				tag.num -= 1;
				if (tag.num > 0) ProviderManager.Factory.Tag.Update(provider, tag);
				else ProviderManager.Factory.Tag.Delete(provider, tag.id);
			}
		}

		/// <summary>
		/// 编辑标签,如果有新的标签则增加,如果删除了旧的标签,则减少
		/// </summary>
		/// <param name="provider">数据中间件</param>
		/// <param name="oldTags">旧标签</param>
		/// <param name="newTags">新标签</param>
		internal static void Edit(IDbProvider provider, string[] oldTags, string[] newTags)
		{
			var externalSource = newTags.Where(t => { foreach (string o in oldTags) { if (o == t) return false; }return true; });
			var delTags = oldTags.Where(t => { foreach (string n in newTags) { if (n == t) return false; }return true; });
			foreach (string tag in externalSource)
			{
				Add(provider, tag, tag);
			}
			foreach (string tag in delTags)
			{
				Reduce(provider, tag);
			}
		}
	}
}
