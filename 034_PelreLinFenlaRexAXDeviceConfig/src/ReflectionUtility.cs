/*
 * Thin helpers over Type.InvokeMember that read properties and fields, write fields and call
 * methods by name. Each adds the matching BindingFlags action to whatever visibility flags the
 * caller passes. The public helpers return null for a null target instead of throwing. Reflection
 * errors such as MissingFieldException or MissingMethodException propagate to the caller, which is
 * why the proxies catch them.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using System;
    using System.Reflection;

    internal class ReflectionUtility
    {
        protected ReflectionUtility()
        { 
        }

        public static object GetProperty(string propName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            if (target == null)
            {
                return null;
            }

            // make the method signature meaningful.
            bindingFlags = BindingFlags.GetProperty | bindingFlags;
            return InvokeMethod(target.GetType(), propName, target, bindingFlags, args);
        }

        public static object GetField(string fieldName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            if (target == null)
            {
                return null;
            }

            // make the method signature meaningful.
            bindingFlags = BindingFlags.GetField | bindingFlags;
            return InvokeMethod(target.GetType(), fieldName, target, bindingFlags, args);
        }

        public static object SetField(string fieldName, object target, BindingFlags bindingFlags, object[] args)
        {
            if (target == null)
            {
                return null;
            }

            // The old value is read first, with SetField stripped from the flags, so the caller
            // gets back what the field held before the write.
            var oldValue = GetField(fieldName, target, bindingFlags & ~BindingFlags.SetField);

            // make the method signature meaningful.
            bindingFlags = BindingFlags.SetField | bindingFlags;
            InvokeMethod(target.GetType(), fieldName, target, bindingFlags, args);

            return oldValue;
        }

        public static object InvokeMethod(string methodName, object target, Type type, BindingFlags bindingFlags, params object[] args)
        {
            if (target == null)
            {
                return null;
            }

            bindingFlags = BindingFlags.InvokeMethod | bindingFlags;
            return InvokeMethod(type, methodName, target, bindingFlags, args);
        }

        protected static object InvokeMethod(Type targetType, string methodName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            // When Static is in the flags, no instance is passed. A null args value is replaced by
            // an empty argument array.
            object obj = ((bindingFlags & BindingFlags.Static) == BindingFlags.Static) ? null : target;
            return targetType?.InvokeMember(methodName, bindingFlags, null, obj, args == null ? new object[] { } : args);
        }
    }
}
