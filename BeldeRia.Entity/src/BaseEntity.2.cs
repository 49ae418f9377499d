/*
 * Abstract base for entities, implementing IEntity and IDisposable; its Dispose releases nothing.
 */
using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 实体基类
    /// </summary>
    [Serializable]
    public abstract class BaseEntity : IEntity, IDisposable
    {
        /// <summary>
        /// 释放实体资源
        /// </summary>
        public void Dispose()
        {
        }

        #region IDisposable 成员

        /// <summary>
        /// Calls made through IDisposable, such as from a using block, forward to the public
        /// Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        #endregion
    }
}
