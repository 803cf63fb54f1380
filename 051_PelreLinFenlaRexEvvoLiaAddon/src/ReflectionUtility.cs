/*
 * Reads properties or invokes members by name through reflection on an object's runtime type,
 * using binding flags chosen by the caller.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    internal class ReflectionUtility
    {
        protected ReflectionUtility() { }

        internal static object GetProperty(string propName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            if (target == null)
            {
                return null;
            }

            // GetProperty is OR-ed into the caller's flags, so InvokeMember treats the name as a
            // property getter.
            bindingFlags = BindingFlags.GetProperty | bindingFlags;

            return InvokeMethod(propName, target, bindingFlags, args);
        }

        /// <summary>
        /// 运行时反射机制，动态调用任意类的方法，包括私有方法，静态方法。
        /// </summary>
        protected static object InvokeMethod(string methodName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            Type type = target.GetType();

            // With the Static flag set, the member is invoked with a null target, although its
            // type is still taken from the object passed in; a null args becomes an empty array.
            object invocationTarget = (bindingFlags & BindingFlags.Static) == BindingFlags.Static ? null : target;//如果目标方法是静态方法则目变为null

            if (type == null)
            {
                return null;
            }

            return type.InvokeMember(methodName, bindingFlags, binder: null, target: invocationTarget, args: (args ?? new object[] { }), culture: CultureInfo.CurrentCulture);//获得当前执行代码的区域性
        }
    }
}
