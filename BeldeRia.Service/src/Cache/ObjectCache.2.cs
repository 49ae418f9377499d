using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BeldeRia.Utility;

namespace BeldeRia.Service.Cache
{
	#region ObjectCache
	/// <summary>
	/// 表示对象缓存
	/// </summary>
	public static class ObjectCache
	{
		#region DataMembers
		private static System.Web.Caching.Cache cache;
		#endregion

		#region Static Constructor
		/// <summary>
		/// 设置静态类<see cref="BeldeRia.Service.Cache.ObjectCache"/>
		/// </summary>
		static ObjectCache()
		{
			cache = HttpContext.Current.Cache;
			SaveTime = 15;
		}
		#endregion

		#region Static Properties
		/// <summary>
		/// 获取和设置指定对象在缓存中的保存时间
		/// </summary>
		public static double SaveTime
		{
			get;
			set;
		}
		#endregion

		#region Static Methods

		#region Get
		/// <summary>
		/// 获取指定键的值
		/// </summary>
		/// <param name="key">键</param>
		/// <returns></returns>
		public static object Get(string key)
		{
			return cache.Get(key.AddPrefix());
		}

		/// <summary>
		/// 获取指定键的值
		/// </summary>
		/// <typeparam name="T">对象类型</typeparam>
		/// <param name="key">键</param>
		/// <returns></returns>
		public static T Get<T>(string key)
		{
			object obj = Get(key);
			if (obj == null)
				return default(T);

			return (T)obj;
		}

		/// <summary>
		/// 获取指定键的值
		/// </summary>
		/// <typeparam name="T">对象类型</typeparam>
		/// <param name="key">键</param>
		/// <returns></returns>
		public static CacheItem<T> GetItem<T>(string key)
		{
			return Get<CacheItem<T>>(key);
		}
		#endregion

		#region Insert
		/// <summary>
		/// 在缓存中加入指定键和值
		/// </summary>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		/// <param name="dependency">CacheDependency</param>
		/// <param name="priority">CacheItemPriority</param>
		/// <param name="callback">CacheItemRemovedCallback</param>
		public static void Insert(string key, object value, CacheDependency dependency, CacheItemPriority priority, CacheItemRemovedCallback callback)
		{
			cache.Insert(key.AddPrefix(), value, dependency, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(SaveTime), priority, callback);
		}

		/// <summary>
		/// 在缓存中加入指定键和值
		/// </summary>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		/// <param name="dependency">CacheDependency</param>
		/// <param name="callback">CacheItemRemovedCallback</param>
		public static void Insert(string key, object value, CacheDependency dependency, CacheItemRemovedCallback callback)
		{
			Insert(key, value, dependency, CacheItemPriority.Normal, callback);
		}

		/// <summary>
		/// 在缓存中加入指定键和值
		/// </summary>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		/// <param name="dependency">CacheDependency</param>
		public static void Insert(string key, object value, CacheDependency dependency)
		{
			Insert(key, value, dependency, CacheItemPriority.Normal, null);
		}

		/// <summary>
		/// 在缓存中加入指定键和值
		/// </summary>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		public static void Insert(string key, object value)
		{
			Insert(key, value, null, CacheItemPriority.Normal, null);
		}

		/// <summary>
		/// 在缓存中加入指定键和值
		/// </summary>
		/// <param name="item">CacheItem</param>
		public static void Insert<VType>(CacheItem<VType> item)
		{
			Insert(item.Key, item, null, CacheItemPriority.Normal, null);
		}
		#endregion

		#region Remove
		/// <summary>
		/// 从程序的缓存中移除指定的项
		/// </summary>
		/// <param name="key">要移除项的键</param>
		public static void Remove(string key)
		{
			cache.Remove(key.AddPrefix());
		}
		#endregion

		#region GetKeys
		/// <summary>
		/// 枚举所有项的键
		/// </summary>
		/// <returns>键列表</returns>
		public static IList<string> GetKeys()
		{
			List<string> list = new List<string>();
			IDictionaryEnumerator enumerator = cache.GetEnumerator();
			while (enumerator.MoveNext())
			{
				list.Add(enumerator.Key.ToString().RemovePrefix());
			}
			return list.AsReadOnly();
		}
		#endregion

		#region RemoveAll
		/// <summary>
		/// 从程序的缓存中移除所有项
		/// </summary>
		public static void RemoveAll()
		{
			IList<string> keys = GetKeys();
			foreach (string key in keys)
			{
				cache.Remove(key.AddPrefix());
			}
		}
		#endregion

		#region RegexSearch
		/// <summary>
		/// 在缓存中正则搜索指定的项目
		/// </summary>
		/// <param name="pattern">键的模式</param>
		/// <returns>正则搜索</returns>
		public static IList<string> RegexSearch(string pattern)
		{
			IList<string> keys = GetKeys();
			IList<string> list = keys.Where<string>(k =>
				{
					if (Regex.IsMatch(k, pattern))
						return true;
					return false;
				}).ToList<string>();
			return list;
		}
		#endregion

		#region RegexRemove
		/// <summary>
		/// 在缓存中正则移除指定的项
		/// </summary>
		/// <param name="pattern">键的模式</param>
		public static void RegexRemove(string pattern)
		{
			IList<string> list = RegexSearch(pattern);
			foreach (string key in list)
			{
				cache.Remove(key.AddPrefix());
			}
		}
		#endregion

		#endregion
	}
	#endregion
}
