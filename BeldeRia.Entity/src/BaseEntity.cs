/*
 * Common base for all mapped records; the public Dispose is empty and the explicit interface
 * version only forwards to it, so disposing releases nothing.
 */
using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 实体基类
    /// </summary>
    [Serializable]
    public abstract class BaseEntity : IEntity,IDisposable
    {
        #region IDisposable Members 释放资源

        public void Dispose()
        {
            
        }
        void IDisposable.Dispose()
        {

            this.Dispose();
        }
        #endregion

    }
}
