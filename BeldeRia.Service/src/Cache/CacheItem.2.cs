using System;
using BeldeRia.Utility;

namespace BeldeRia.Service.Cache
{
	#region CacheItem
	/// <summary>
	/// 表示一个缓存片段
	/// </summary>
	public class CacheItem<T>
	{
		//键
		private string key;
		//值
		private T obj;
		
		#region Properties
		/// <summary>
		/// 获取对象的创建时间
		/// </summary>
		public DateTime CreateTime { get; private set; }
		/// <summary>
		/// 获取上一次活动时间
		/// </summary>
		public DateTime LastActiveTime { get; private set; }
		/// <summary>
		/// 获取对象活动次数
		/// </summary>
		/// <remarks>
		/// 每次获取Key和Object属性，活动次数自动加1.
		/// </remarks>
		public int Actives { get; private set; }
		#endregion

		#region Constructor

		/// <summary>
		/// 创建新的CacheItem实例
		/// </summary>
		public CacheItem()
		{
			this.key = string.Empty;
			this.obj = default(T);
			CreateTime = DateTime.Now;
			LastActiveTime = DateTime.Now;
			Actives = 0;
		}

		/// <summary>
		/// 创建新的CacheItem实例
		/// </summary>
		/// <param name="key">键</param>
		/// <param name="obj">值</param>
		public CacheItem(string key, T obj)
		{
			this.key = WebConfig.PrefixKey + key;
			this.obj = obj;
			CreateTime = DateTime.Now;
			LastActiveTime = DateTime.Now;
			Actives = 0;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 键
		/// </summary>
		public string Key
		{
			get
			{
				Actives++;
				return key.RemovePrefix();
			}
			set
			{
				key = value.AddPrefix();
			}
		}

		/// <summary>
		/// 值
		/// </summary>
		public T Object
		{
			get
			{
				Actives++;
				LastActiveTime = DateTime.Now;
				return obj;
			}
			set
			{
				Actives++;
				LastActiveTime = DateTime.Now;
				obj = value;
			}
		}

		#endregion
	} 
	#endregion
}
