// Stand-in of the host (IDE core) type ReflectionHelper: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Type checks by name, so that a plug-in need not load the assembly of the interface.</summary>
    public static class ReflectionHelper
    {
        /// <summary>Whether the type (e.g. a meta object stub's object type) implements the interface of that full name.</summary>
        public static bool CheckImplementsInterface(this Type type, string stInterfaceFullName)
        {
            if (type == null)
                return false;
            foreach (Type itf in type.GetInterfaces())
            {
                if (itf.FullName == stInterfaceFullName)
                    return true;
            }
            return false;
        }

        /// <summary>Whether the object's class implements the interface with this full name (false for null).</summary>
        public static bool CheckImplementsInterface(object obj, string stInterfaceFullName)
        {
            if (obj == null)
                return false;
            foreach (Type itf in obj.GetType().GetInterfaces())
            {
                if (itf.FullName == stInterfaceFullName)
                    return true;
            }
            return false;
        }
    }
}
