/*
 * Wraps one cached value together with its key, creation time, last access time and an access
 * counter. The key is always stored with a prefix added, and the Key getter strips that prefix
 * again.
 */
using System;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Cache
{
	public class CacheItem<T>
	{
		#region properties

		private string key;
		/// <summary>
		/// 缓存对象的key
		/// </summary>
		public string Key
		{
			// Reading Key counts as an activity but leaves LastActiveTime unchanged; only Object
			// reads and writes refresh it.
			get { Actives += 1; return key.RemovePrefix(); }
			// The setter adds the prefix with AddPrefix, while the two-argument constructor
			// prepends WebConfig.PrefixKey itself.
			set { key = value.AddPrefix(); }
		}

		private T obj;
		/// <summary>
		/// 缓存对象
		/// </summary>
		public T Object
		{
			get { Actives += 1; LastActiveTime = DateTime.Now; return obj; }
			set { Actives += 1; LastActiveTime = DateTime.Now; obj = value; }
		}

		private DateTime _createTime;
		/// <summary>
		/// 创建日期
		/// </summary>
		public DateTime CreateTime
		{
			get { return _createTime; }
			private set { _createTime = value; }
		}

		private DateTime _lastActiveTime;
		/// <summary>
		/// 上次访问日期
		/// </summary>
		public DateTime LastActiveTime
		{
			get { return _lastActiveTime; }
			private set { _lastActiveTime = value; }
		}

		private int _actives;
		/// <summary>
		/// 活动次数
		/// </summary>
		public int Actives
		{
			get { return _actives; }
			private set { _actives = value; }
		}

		#endregion

		#region ctors

		public CacheItem()
		{
			// This constructor stores an empty key with no prefix.
			key = string.Empty;
			obj = default(T);
			CreateTime = DateTime.Now;
			LastActiveTime = DateTime.Now;
			Actives = 0;
		}
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="key"></param>
		/// <param name="obj"></param>
		public CacheItem( string key , T obj )
		{
			this.key = WebConfig.PrefixKey + key;
			this.obj = obj;
			CreateTime = DateTime.Now;
			LastActiveTime = DateTime.Now;
			Actives = 0;
		}

		#endregion
	}
}
