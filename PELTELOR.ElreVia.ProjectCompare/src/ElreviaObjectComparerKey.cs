// Part 185's own code that was not shipped, written for this build: the key by which the project compare tells object
// types apart (the object's type with the types of its embedded objects).
using System;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// An object type and its embedded object types, in order: equal keys stand for objects that can be compared with
    /// each other. Keys are ordered by type name, then by the embedded type names.
    /// </summary>
    internal sealed class ElreviaObjectComparerKey : IEquatable<ElreviaObjectComparerKey>, IComparable<ElreviaObjectComparerKey>
    {
        readonly Type _objectType;
        readonly Type[] _embeddedObjectTypes;

        internal ElreviaObjectComparerKey(Type objectType, Type[] embeddedObjectTypes)
        {
            if (objectType == null)
                throw new ArgumentNullException("objectType");
            _objectType = objectType;
            _embeddedObjectTypes = embeddedObjectTypes == null ? new Type[0] : (Type[])embeddedObjectTypes.Clone();
        }

        public bool Equals(ElreviaObjectComparerKey other)
        {
            return other != null && _objectType == other._objectType && _embeddedObjectTypes.SequenceEqual(other._embeddedObjectTypes);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ElreviaObjectComparerKey);
        }

        public override int GetHashCode()
        {
            int nHash = _objectType.GetHashCode();
            foreach (Type type in _embeddedObjectTypes)
                nHash = nHash * 31 + (type == null ? 0 : type.GetHashCode());
            return nHash;
        }

        public int CompareTo(ElreviaObjectComparerKey other)
        {
            if (other == null)
                return 1;
            int nResult = string.CompareOrdinal(_objectType.FullName, other._objectType.FullName);
            for (int i = 0; nResult == 0 && i < Math.Min(_embeddedObjectTypes.Length, other._embeddedObjectTypes.Length); i++)
                nResult = string.CompareOrdinal(_embeddedObjectTypes[i]?.FullName, other._embeddedObjectTypes[i]?.FullName);
            return nResult != 0 ? nResult : _embeddedObjectTypes.Length.CompareTo(other._embeddedObjectTypes.Length);
        }
    }
}
