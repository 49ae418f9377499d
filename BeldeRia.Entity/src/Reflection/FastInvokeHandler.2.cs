/*
 * Invokers take a target instance plus an argument array and return object.
 */
namespace BeldeRia.Entity.Reflection
{
    public delegate object FastInvokeHandler(object target, params object[] paramters);
}
