/*
 * Delegate shape for calling a member on a target with an argument array.
 */
namespace BeldeRia.Entity.Reflection
{
    public delegate object FastInvokeHandler(object target, params object[] paramters);
}
