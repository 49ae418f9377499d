using System;

namespace BeldeRia.Core.Entities
{
	/// <summary>
	/// 实体类基类
	/// </summary>
	[Serializable]
	public abstract class BaseEntity:IEntity, IDisposable
	{
		/// <summary>
		/// 释放实体类资源
		/// </summary>
		public void Dispose() { }
		void IDisposable.Dispose() {
			this.Dispose();
		}
	}
}
