/*
 * Wraps a reflected method so repeated calls go through a handler obtained once from
 * GetFastInvoker rather than rebuilt each time.
 */
using System.Reflection;
namespace BeldeRia.Entity.Reflection
{
    /// <summary>
    /// 快速MethodInfo扩展，表示一个类的方法信息
    /// </summary>
    public sealed class FastMethodInfo
    {
        #region Fields
        public MethodInfo method;
        private FastInvokeHandler callHandler;
        #endregion

        #region Constructor

        public FastMethodInfo(MethodInfo method)
        {
            this.method = method;
        }

        #endregion
        /// <summary>
        /// 回调方法
        /// </summary>
        /// <param name="instanse"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public object Call(object instanse, params object[] parameters)
        {
            // The handler is built on the first Call only and cached in callHandler, so a wrapper
            // that is never called costs nothing beyond the stored MethodInfo.
            if (callHandler == null)
            {
                callHandler = method.GetFastInvoker();
            }
            return callHandler(instanse, parameters);
        }
    }
}
