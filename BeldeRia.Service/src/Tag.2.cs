/*
 * Static helpers for tags that forward to ProviderManager.Factory.Tag using a provider supplied by
 * the caller. Each tag keeps a usage count in num. Add inserts a tag with num 1 or increments an
 * existing one. Reduce decrements the count and deletes the tag when it reaches zero. Edit
 * compares old and new tag arrays and calls Add or Reduce for each difference.
 */
using System.Collections.Generic;
using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Utility;
using System.Linq;

namespace BeldeRia.Service
{
	/// <summary>
	/// 标签操作类
	/// </summary>
	public static class Tag
	{
		/// <summary>
		/// 标签总数
		/// </summary>
		public static int Count(IDbProvider provider)
		{
			return ProviderManager.Factory.Tag.Count(provider);
		}

		/// <summary>
		/// 取标签
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static lb_tag Get(IDbProvider provder, int id)
		{
			return ProviderManager.Factory.Tag.Get(provder, id);
		}

		/// <summary>
		/// 根据名称取标签
		/// </summary>
		/// <param name="tagName"></param>
		/// <returns></returns>
		public static lb_tag Get(IDbProvider provider, string tagName)
		{
			// The name is passed through Text.SqlEncode before the lookup. Add and Reduce find
			// tags through this overload.
			return ProviderManager.Factory.Tag.Get(provider, Text.SqlEncode(tagName));
		}

		/// <summary>
		/// 按热度取标签列表
		/// </summary>
		/// <param name="pageSize"></param>
		/// <param name="currentPage"></param>
		/// <returns></returns>
		public static IList<lb_tag> GetOrderByHot(IDbProvider provider, int pageSize, int currentPage)
		{
			return ProviderManager.Factory.Tag.GetOrderByHot(provider, pageSize, currentPage);
		}

		/// <summary>
		/// 取标签列表
		/// </summary>
		/// <param name="pageSize"></param>
		/// <param name="currentPage"></param>
		/// <returns></returns>
		public static IList<lb_tag> Get(IDbProvider provider, int pageSize, int currentPage)
		{
			return ProviderManager.Factory.Tag.Get(provider, pageSize, currentPage);
		}

		/// <summary>
		/// 取得一些标签
		/// </summary>
		/// <param name="tags"></param>
		/// <returns></returns>
		public static IList<lb_tag> GetSome(IDbProvider provider, string tags)
		{
			IList<lb_tag> result = new List<lb_tag>();
			// Splits on commas only; names are not trimmed, so "a, b" looks up " b". Empty pieces,
			// as in "a,,b" or a trailing comma, are skipped below.
			string[] tagArray = tags.Split(',');
			foreach (string tagName in tagArray)
			{
				if (tagName.Length > 0)
				{
					// Each non-empty name adds exactly one entry to the result, whatever the
					// lookup returns.
					result.Add(ProviderManager.Factory.Tag.Get(provider, Text.SqlEncode(tagName)));
				}
			}
			return result;
		}

		/// <summary>
		/// 添加标签
		/// </summary>
		/// <param name="name"></param>
		/// <param name="intro"></param>
		internal static void Add(IDbProvider provider, string name, string intro)
		{
			// The lookup uses the SQL-encoded name, but a new tag stores the raw name. An existing
			// tag keeps its old intro; only its count changes.
			lb_tag tag = Get(provider, name);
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
		/// 删除或减少标签
		/// </summary>
		/// <param name="name"></param>
		internal static void Reduce(IDbProvider provider, string name)
		{
			lb_tag tag = Get(provider, name);
			if (tag != null)
			{
				// For example, num 3 becomes 2 and the tag is updated, while num 1 becomes 0 and
				// the row is deleted. Names with no tag are ignored.
				tag.num -= 1;
				if (tag.num > 0)
				{
					ProviderManager.Factory.Tag.Update(provider, tag);
				}
				else
				{
					ProviderManager.Factory.Tag.Delete(provider, tag.id);
				}
			}
		}

		/// <summary>
		/// 编辑标签
		/// </summary>
		/// <param name="oldTags"></param>
		/// <param name="newTags"></param>
		internal static void Edit(IDbProvider provider, string[] oldTags, string[] newTags)
		{
			// Exact, case-sensitive set differences: old {a,b} and new {b,c} add c, reduce a, and
			// leave b alone. Both queries are lazy and run in the loops below; a name repeated in
			// one array is processed once per occurrence.
			var addTags = newTags.Where(t => !oldTags.Any(ot => ot == t));
			var removeTags = oldTags.Where(t => !newTags.Any(nt => nt == t));
			foreach (string tagname in addTags)
			{
				// The tag name doubles as its intro when the tag is first created.
				Add(provider, tagname, tagname);
			}

			foreach (string tagname in removeTags)
			{
				Reduce(provider, tagname);
			}
		}
	}
}
