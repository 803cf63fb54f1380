// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (equality by reference).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Util
{
    /// <summary>Compares objects by reference, whatever their own Equals says.</summary>
    internal sealed class ReferenceComparer<T> : IEqualityComparer<T> where T : class
    {
        public static readonly ReferenceComparer<T> Instance = new ReferenceComparer<T>();

        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
