using System;
using System.Globalization;
using System.Reflection;

namespace PelreLin.FenlaRex.NWLEditorExtension
{
    /// <summary>
    /// This Utility-Class provides static Methods to access private data via Reflection.
    /// </summary>
    class ReflectionUtility
    {
        /// <summary>
        /// Protected constructor keeps the class from being instantiated while still allowing
        /// derived classes to use the protected InvokeMethod.
        /// </summary>
        protected ReflectionUtility()
        {
        }        

        #region Public 

        /// <summary>
        /// Gets targets property value.
        /// </summary>
        /// <param name="propName">Name of property</param>
        /// <param name="target">Target, which has the property.</param>
        /// <param name="bindingFlags">Binding-Flags for the access.</param>
        /// <param name="args">Invokation-Arguments.</param>
        /// <returns></returns>
        public static object GetProperty(string propName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            // A null target returns null instead of throwing, so callers cannot tell a missing
            // target from a null property value.
            if (target == null)
            {
                return null;
            }

            bindingFlags = BindingFlags.GetProperty | bindingFlags;

            return InvokeMethod(target.GetType(), propName, target, bindingFlags, args);
        }

        /// <summary>
        /// Gets targets field value.
        /// </summary>
        /// <param name="fieldName">Name of field</param>
        /// <param name="target">Target, which has the field.</param>
        /// <param name="bindingFlags">Binding-Flags for the access.</param>
        /// <param name="args">Invokation-Arguments.</param>
        /// <returns></returns>
        public static object GetField(string fieldName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            if (target == null)
            {
                return null;
            }

            bindingFlags = BindingFlags.GetField | bindingFlags;

            return InvokeMethod(target.GetType(), fieldName, target, bindingFlags, args);
        }

        /// <summary>
        /// Sets targets field value.
        /// </summary>
        /// <param name="fieldName">Name of field</param>
        /// <param name="target">Target, which has the field.</param>
        /// <param name="bindingFlags">Binding-Flags for the access.</param>
        /// <param name="args">Invokation-Arguments.</param>
        /// <returns>The previous field value.</returns>
        public static object SetField(string fieldName, object target, BindingFlags bindingFlags, object[] args)
        {
            if (target == null)
            {
                return null;
            }

            // (Temporary) memorize the old field value...
            var valueoldObject = GetField(fieldName, target, bindingFlags & ~(BindingFlags.SetField), null);
            // The old value is read first, with SetField masked out of the flags, because
            // reflection does not allow GetField and SetField together.
            bindingFlags = BindingFlags.SetField | bindingFlags;

            InvokeMethod(target.GetType(), fieldName, target, bindingFlags, args);

            return valueoldObject;
        }

        /// <summary>
        /// Invokes a method with targets type.
        /// </summary>
        /// <param name="methodName">Name of method.</param>
        /// <param name="target">Target, which has the method.</param>
        /// <param name="type">Type to be used for method invokation.</param>
        /// <param name="bindingFlags">Binding-Flags for invokation of the method.</param>
        /// <param name="args">Invokation-Arguments.</param>
        /// <returns></returns>
        public static object InvokeMethod(string methodName, object target, Type type, BindingFlags bindingFlags, object[] args = null)
        {
            if (target == null)
            {
                return null;
            }

            bindingFlags = BindingFlags.InvokeMethod | bindingFlags;

            // The caller-supplied type is used instead of target.GetType(), so members declared on
            // a base type can be reached.
            return InvokeMethod(type, methodName, target, bindingFlags, args);
        }

        #endregion

        #region Protected 

        protected static object InvokeMethod(Type targetType, string methodName, object target, BindingFlags bindingFlags, object[] args = null)
        {
            // For static members the instance must be null, so the target is dropped whenever the
            // Static flag is set.
            object target_ = ((bindingFlags & BindingFlags.Static) == BindingFlags.Static) ? null : target;

            // A null args becomes an empty array so parameterless members bind; a null targetType
            // makes the whole call return null.
            return targetType?.InvokeMember(methodName, bindingFlags, null, target_, args == null ? new object[] { } : args, CultureInfo.CurrentCulture);
        }

        #endregion
    }
}
