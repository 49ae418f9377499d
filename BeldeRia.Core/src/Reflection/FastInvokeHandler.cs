using System;

namespace BeldeRia.Core.Reflection
{
    /// <summary>
    /// 快速反射
    /// </summary>
    /// <param name="target"></param>
    /// <param name="paramters"></param>
    /// <returns></returns>
    public delegate Object FastInvokeHandler(Object target, params Object[] paramters);
}
