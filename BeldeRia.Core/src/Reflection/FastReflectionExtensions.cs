/*
 * Reflection helpers that trade one-time setup for faster repeated use. GetFastInvoker emits IL
 * for a delegate that calls any method through an object target and an object array of arguments.
 * A new method is emitted on every call to it. GetFastProperties and LambdaCreate cache their
 * per-type results in static dictionaries, and each dictionary is locked on itself while it is
 * read or filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;

namespace BeldeRia.Core.Reflection
{
    /// <summary>
    /// 快速反射扩展
    /// </summary>
    public static class FastReflectionExtensions
    {
        private static readonly Dictionary<Type, FastPropertyInfo[]> properties = new Dictionary<Type, FastPropertyInfo[]>();
        private static readonly Dictionary<Type, Func<object>> creators = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// 生成方法的快速调用委托
        /// </summary>
        public static FastInvokeHandler GetFastInvoker(this MethodInfo method)
        {
            // The dynamic method takes (object target, object[] args) and returns object. It is
            // attached to the declaring module with visibility checks skipped, so it can call
            // non-public members.
            DynamicMethod dynamic = new DynamicMethod(string.Empty, typeof(object), new Type[] { typeof(object), typeof(object[]) }, method.DeclaringType.Module, true);
            ILGenerator il = dynamic.GetILGenerator();
            ParameterInfo[] parameters = method.GetParameters();
            if (!method.IsStatic)
            {
                il.Emit(OpCodes.Ldarg_0);
                // For a struct, Unbox yields a reference into the boxed value, so the call runs on
                // the boxed instance rather than a copy.
                il.Emit(method.DeclaringType.IsValueType ? OpCodes.Unbox : OpCodes.Castclass, method.DeclaringType);
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                il.Emit(OpCodes.Ldarg_1);
                // Each argument is loaded from args[i] and unboxed or cast to the parameter type.
                // The array therefore needs at least one element per parameter in declared order.
                il.Emit(OpCodes.Ldc_I4, i);
                il.Emit(OpCodes.Ldelem_Ref);
                il.Emit(type.IsValueType ? OpCodes.Unbox_Any : OpCodes.Castclass, type);
            }
            // Callvirt dispatches virtual calls on reference types, while structs and non-virtual
            // methods use a direct call.
            il.Emit(method.IsVirtual && !method.DeclaringType.IsValueType ? OpCodes.Callvirt : OpCodes.Call, method);
            // The delegate always returns object: null for void methods and a boxed value for
            // value-type results.
            if (method.ReturnType == typeof(void))
                il.Emit(OpCodes.Ldnull);
            else if (method.ReturnType.IsValueType)
                il.Emit(OpCodes.Box, method.ReturnType);
            il.Emit(OpCodes.Ret);
            return (FastInvokeHandler)dynamic.CreateDelegate(typeof(FastInvokeHandler));
        }

        /// <summary>
        /// 获取类型的公共实例属性
        /// </summary>
        public static FastPropertyInfo[] GetFastProperties(this Type type)
        {
            lock (properties)
            {
                FastPropertyInfo[] result;
                if (!properties.TryGetValue(type, out result))
                {
                    // Indexers are excluded because they need index arguments to read or write.
                    result = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.GetIndexParameters().Length == 0)
                        .Select(p => new FastPropertyInfo(p)).ToArray();
                    properties.Add(type, result);
                }
                return result;
            }
        }

        /// <summary>
        /// 创建类型的实例
        /// </summary>
        public static object LambdaCreate(this Type type)
        {
            Func<object> creator;
            lock (creators)
            {
                if (!creators.TryGetValue(type, out creator))
                {
                    // Expression.New(type) needs a parameterless constructor or a value type. The
                    // lambda is compiled only the first time a type is seen.
                    creator = Expression.Lambda<Func<object>>(Expression.Convert(Expression.New(type), typeof(object))).Compile();
                    creators.Add(type, creator);
                }
            }
            // The cached delegate is invoked outside the lock, so only lookup and compilation are
            // serialized.
            return creator();
        }
    }
}
