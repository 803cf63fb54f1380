/*
 * Reflection extension methods read, write or invoke members of an object by name, reaching public
 * or non-public instance members and, for some calls, members of the direct base type. Every
 * object-based method returns null or does nothing when the object is null or no member of that
 * name is found, so a misspelled name fails silently. Invoking can still throw whatever the
 * invoked code or the reflection call throws, such as when arguments do not fit.
 */
namespace PelreLin.FenlaRex.CommonUtilities
{
  using System;
  using System.Linq;
  using System.Reflection;

  public static class Reflection
  {
    /// <summary>
    /// Covers private, protected and internal instance members only; public and static members are
    /// not found with these flags.
    /// </summary>
    public static readonly BindingFlags NON_PUBLIC_INSTANCE = BindingFlags.NonPublic | BindingFlags.Instance;

    public static object GetFieldValue(this object obj, string name)
    {
      if (obj == null)
        return null;
      // GetField without flags finds only public members, static ones included.
      return obj.GetType().GetField(name)?.GetValue(obj);
    }

    public static void SetFieldValue(this object obj, string name, object value)
    {
      if (obj == null)
        return;
      obj.GetType().GetField(name)?.SetValue(obj, value);
    }

    public static object GetPrivateFieldValue(this object obj, string name)
    {
      if (obj == null)
        return null;
      return obj.GetType().GetField(name, NON_PUBLIC_INSTANCE)?.GetValue(obj);
    }
    public static object GetBaseTypePrivateFieldValue(this object obj, string name)
    {
      if (obj == null) return null;
      // BaseType looks exactly one level up, so a field declared higher in the hierarchy is not
      // found.
      return obj.GetType().BaseType.GetField(name, NON_PUBLIC_INSTANCE)?.GetValue(obj);
    }

    public static void SetPrivateFieldValue(this object obj, string name, object value)
    {
      if (obj == null)
        return;
      obj.GetType().GetField(name, NON_PUBLIC_INSTANCE)?.SetValue(obj, value);
    }

    public static object GetProperty(this object obj, string name)
    {
      if (obj == null)
        return null;
      return obj.GetType().GetProperty(name)?.GetValue(obj);
    }

    public static void SetProperty(this object obj, string name, object value)
    {
      if (obj == null)
        return;
      obj.GetType().GetProperty(name)?.SetValue(obj, value);
    }

    public static object GetPrivateProperty(this object obj, string name)
    {
      if (obj == null)
        return null;
      return obj.GetType().GetProperty(name, NON_PUBLIC_INSTANCE)?.GetValue(obj);
    }

    public static void SetPrivateProperty(this object obj, string name, object value)
    {
      if (obj == null)
        return;
      obj.GetType().GetProperty(name, NON_PUBLIC_INSTANCE)?.SetValue(obj, value);
    }

    public static object InvokeMethod(this object obj, string name, params object[] args)
    {
      if (obj == null)
        return null;
      // Lookup by name alone throws AmbiguousMatchException when several public overloads share
      // the name. InvokeNonUniqueMethod picks one by argument types instead.
      return obj.GetType().GetMethod(name)?.Invoke(obj, args);
    }

    public static object InvokeNonUniqueMethod(this object obj, string name, params object[] args)
    {
      if (obj == null)
        return null;
      // The overload is chosen from the runtime types of args, so a null argument cannot be typed
      // and Type.GetTypeArray throws.
      return obj.GetType().GetMethod(name, Type.GetTypeArray(args), null)?.Invoke(obj, args);
    }

    public static object InvokePrivateMethod(this object obj, string name, params object[] args)
    {
      if (obj == null)
        return null;
      return obj.GetType().GetMethod(name, NON_PUBLIC_INSTANCE)?.Invoke(obj, args);
    }

    public static object InvokeBasePrivateMethod(this object obj, string name, params object[] args)
    {
      if (obj == null)
        return null;
      return obj.GetType().BaseType.GetMethod(name, NON_PUBLIC_INSTANCE)?.Invoke(obj, args);
    }

    public static object InvokeBaseNonUniquePrivateMethod(this object obj, string name, params object[] args)
    {
      if (obj == null)
        return null;
      return obj.GetType().BaseType.GetMethod(name, NON_PUBLIC_INSTANCE, null, Type.GetTypeArray(args), null)?.Invoke(obj, args);
    }

    public static object InvokePrivateStaticMethod(this object obj, string name, params object[] args)
    {
      if (obj == null)
        return null;
      // Reflection ignores obj as the target when the method found is static.
      return obj.GetType().GetMethod(name, NON_PUBLIC_INSTANCE | BindingFlags.Static)?.Invoke(obj, args);
    }

    public static object CreateInstance(this Type classType, BindingFlags flags, params object[] parameters)
    {
      // Single throws unless exactly one constructor matching flags has as many parameters as
      // values given; parameter types are not compared.
      return classType
        .GetTypeInfo()
        .GetConstructors(flags)
        .Single(x => x.GetParameters().Count() == parameters.Length)?
        .Invoke(parameters);
    }

    public static FieldInfo GetPrivateFieldInfo(this object obj, string name)
    {
      if (obj == null)
        return null;
      return obj.GetType().GetField(name, NON_PUBLIC_INSTANCE);
    }

    public static MethodInfo GetPrivateMethodInfo(this object obj, string name)
    {
      if (obj == null)
        return null;
      return obj.GetType().GetMethod(name, NON_PUBLIC_INSTANCE);
    }

    public static object InvokeNonPublicConstructor(this Type type, Type[] paramTypes, object[] paramValues)
    {
      // Picks the constructor by exact parameter types, and returns null when the type is null or
      // no constructor matches.
      var ci = type?.GetConstructor(NON_PUBLIC_INSTANCE, null, paramTypes, null);
      if (ci == null)
        return null;
      return ci.Invoke(paramValues);
    }
  }
}
