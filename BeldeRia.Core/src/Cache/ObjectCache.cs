/*
 * Wraps the ASP.NET application cache with a key prefix and one shared sliding expiry. Every key
 * goes through Text.AddPrefix on the way in and through Text.RemovePrefix when keys are listed, so
 * callers always work with unprefixed names. All the Insert overloads end in the five-argument
 * one, and the regex search and the bulk removals are built on GetKeys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Caching;
using BeldeRia.Core.Utils;

using System.IO;//文件缓存需要
using System.Text.RegularExpressions;

namespace BeldeRia.Core.Cache
{
    /// <summary>
    /// 全局对象缓存类
    /// </summary>
    static public class ObjectCache
    {
        #region 属性
        /// <summary>
        /// The application cache, taken once in the static constructor.
        /// </summary>
        static private System.Web.Caching.Cache cache;

        /// <summary>
        /// 缓存保存时间(分钟,默认为15分钟)
        /// </summary>
        static public double SaveTime
        {
            // Read on each Insert, so a change affects only items stored afterwards.
            get;
            set;
        }
        #endregion

        #region 构造方法

        static ObjectCache()
        {
            // HttpRuntime.Cache needs no request: the first use may come from a WCF call.
            cache = HttpRuntime.Cache;
            SaveTime = 15;
        }
        #endregion

        #region 方法

        #region 读取检查

        /// <summary>
        /// 获取指定键的缓存
        /// </summary>
        /// <param name="key">缓存名称</param>
        /// <returns></returns>
        static public object Get(string key)
        {
            return cache.Get(BeldeRia.Core.Utils.Text.AddPrefix(key));
        }
        /// <summary>
        /// 获取指定键的缓存
        /// </summary>
        /// <param name="key">缓存名称</param>
        /// <returns>缓存项对应对象</returns>
        static public T Get<T>(string key)
        {
            object item = Get(key);
            // A missing key gives default(T), e.g. 0 for int, so a stored zero looks the same as a
            // missing entry; a stored object of another type throws InvalidCastException.
            if (item == null) return default(T);
            return (T)item;
        }
        /// <summary>
        /// 获取指定键的缓存
        /// </summary>
        /// <param name="key">缓存名称</param>
        /// <returns>缓存项对应对象</returns>
        static public CacheItem<T> GetItem<T>(string key)
        {
            // Pairs with Insert<VType>, which stores the whole CacheItem under its own key.
            return Get<CacheItem<T>>(key);
        }
        #endregion

        #region 保存

        /// <summary>
        /// 以指定的缓存优先级,设置值并保存到缓存
        /// </summary>
        /// <param name="key">缓存名称</param>
        /// <param name="value">要保存的值</param>
        /// <param name="dependency">缓存依赖项</param>
        /// <param name="priority">指定的缓存优先级</param>
        /// <param name="callback">缓存移除时的回调方法</param>
        static public void Insert(string key, object value, CacheDependency dependency, CacheItemPriority priority, CacheItemRemovedCallback callback)
        {
            // Cache.Insert replaces any item with the same key; an item expires after SaveTime
            // minutes without being read, and there is no fixed expiry time.
            cache.Insert(Text.AddPrefix(key), value, dependency, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(SaveTime), priority, callback);
        }
        /// <summary>
        /// 设置值并保存到缓存(默认优先级)
        /// </summary>
        /// <param name="key">缓存名称</param>
        /// <param name="value">要保存的值</param>
        /// <param name="dependency">缓存依赖项</param>
        /// <param name="callback">缓存移除时的回调方法</param>
        static public void Insert(string key, object value, CacheDependency dependency, CacheItemRemovedCallback callback)
        {
            Insert(key, value, dependency, CacheItemPriority.Normal, callback);
        }
        /// <summary>
        /// 设置值并保存到缓存(默认优先级,无回调)
        /// </summary>
        /// <param name="key">缓存名称</param>
        /// <param name="value">要保存的值</param>
        static public void Insert(string key, object value, CacheDependency dependency)
        {
            Insert(key, value, dependency, CacheItemPriority.Normal, null);
        }
        /// <summary>
        /// 设置值并保存到缓存(默认优先级,无回调,无依赖)
        /// </summary>
        /// <param name="key">缓存名称</param>
        /// <param name="value">要保存的值</param>
        static public void Insert(string key, object value)
        {
            Insert(key, value, null, CacheItemPriority.Normal, null);
        }
        /// <summary>
        /// 以缓存项的键保存缓存项(默认优先级,无回调,无依赖)
        /// </summary>
        /// <typeparam name="VType">缓存项值的类型</typeparam>
        /// <param name="item">要保存的缓存项</param>
        static public void Insert<VType>(CacheItem<VType> item)
        {
            Insert(item.Key, item, null, CacheItemPriority.Normal, null);
        }
        #endregion

        #region 清除
        /// <summary>
        /// 清除指定key的缓存
        /// </summary>
        /// <param name="key">缓存名称</param>
        static public void Remove(string key)
        {
            cache.Remove(BeldeRia.Core.Utils.Text.AddPrefix(key));
        }
        /// <summary>
        /// 获取当前缓存的全部键集
        /// </summary>
        /// <returns>当前缓存内对象的全部键集</returns>
        static public IList<string> GetKeys()
        {
            // Walks every entry in the application cache, including entries not stored through
            // this class, and strips the prefix from each key.
            System.Collections.IDictionaryEnumerator enumerator = cache.GetEnumerator();

            List<string> list = new List<string>();

            while (enumerator.MoveNext())
            {
                list.Add(Text.RemovePrefix(enumerator.Key.ToString()));
            }

            return list.AsReadOnly();
        }
        /// <summary>
        /// 清除所有的缓存
        /// </summary>
        static public void RemoveAll()
        {
            // Keys are prefixed again before removal because GetKeys returns them stripped.
            var keys = GetKeys();
            foreach (var item in keys)
            {
                cache.Remove(BeldeRia.Core.Utils.Text.AddPrefix(item));
            }
        }
        /// <summary>
        /// 搜索匹配正则表达式模板的键集(这个方法性能较低)
        /// </summary>
        /// <param name="pattern">正则表达式模板</param>
        /// <returns>匹配成功的键集</returns>
        static public IList<string> RegexSearch(string pattern)
        {
            var keys = GetKeys();//提取所有缓存键集
            // The pattern is tested against unprefixed keys and may match anywhere in them; e.g.
            // "^post_" matches "post_12".
            return (keys.Where(k =>
            {
                if (Regex.IsMatch(k, pattern))
                    return true;
                return false;
            }).ToList());
        }
        /// <summary>
        /// 以正则表达式模板的移除缓存(这个方法性能较低)
        /// </summary>
        /// <param name="pattern">正则表达式模板</param>
        static public void RegexRemove(string pattern)
        {
            var keys = RegexSearch(pattern);
            foreach (var item in keys)
            {
                cache.Remove(BeldeRia.Core.Utils.Text.AddPrefix(item));
            }
        }
        #endregion
        #endregion
    }
}
