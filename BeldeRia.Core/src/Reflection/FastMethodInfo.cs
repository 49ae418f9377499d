/*
 * Wraps a MethodInfo and builds its fast invoke handler on the first Call, reusing that handler
 * for every later call on any instance.
 */
using System.Reflection;
using System.Reflection.Emit;

namespace BeldeRia.Core.Reflection
{
    /// <summary>
    /// MethodInfo的扩展类
    /// </summary>
    public sealed class FastMethodInfo
    {
        public MethodInfo method;
        private FastInvokeHandler callHandler;
        public FastMethodInfo(MethodInfo method)
        {
            this.method = method;
        }
        public object Call(object instanse, params object[] parameters)
        {
            if (callHandler == null)
                callHandler = method.GetFastInvoker();
            return callHandler(instanse, parameters);
        }
    }
}
