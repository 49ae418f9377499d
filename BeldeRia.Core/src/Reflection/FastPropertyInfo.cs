/*
 * Wraps one PropertyInfo and turns its public getter and setter into FastInvokeHandler delegates
 * through GetFastInvoker. Each delegate is built on the first Get or Set call, stored in its own
 * field and reused after that, so later calls skip building it.
 */
using System.Reflection;

namespace BeldeRia.Core.Reflection
{
    /// <summary>
    /// 快速调用
    /// </summary>
    public sealed class FastPropertyInfo
    {
        public PropertyInfo Property { get; private set; }
        /// <summary>
        /// Stays null until the first Get call, and after that it holds the delegate for the rest
        /// of this instance's life.
        /// </summary>
        private FastInvokeHandler getHandler;
        private FastInvokeHandler setHandler;

        public FastPropertyInfo(PropertyInfo property)
        {
            this.Property = property;
        }

        /// <summary>
        /// 获取指定实例的属性值。
        /// </summary>
        /// <param name="instanse">实体</param>
        /// <returns>属性值。</returns>
        /// <remarks>此操作会使用委托调用方式操作，以提升下一次操作的速度。</remarks>
        public object Get(object instanse)
        {
            if (this.getHandler == null)
            {
                this.getHandler = this.Property.GetGetMethod().GetFastInvoker();
            }
            // The getter takes no arguments, so a bare null is passed as the whole params array
            // rather than as one element.
            return this.getHandler(instanse, null);
        }

        /// <summary>
        /// 设置指定实例的属性值。
        /// </summary>
        /// <param name="instanse">实体。</param>
        /// <param name="value">值。</param>
        /// <remarks>此操作会使用委托调用方式操作，以提升下一次操作的速度。</remarks>
        public void Set(object instanse, object value)
        {
            if (this.setHandler == null)
            {
                this.setHandler = this.Property.GetSetMethod().GetFastInvoker();
            }
            // Because value is typed object, the params call wraps it in a one-element array, even
            // when it is null or an array itself.
            this.setHandler(instanse, value);
        }
    }
}
