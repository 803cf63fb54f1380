/*
 * Value object that describes an object's type together with the types of its embedded objects.
 * Equals and GetHashCode both go through ToString, so two instances are equal exactly when they
 * are the same class and render the same text, for example "A.B (C.D, E.F)".
 */
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Represents the type of a Guid within the real project objects.
    /// </summary>
    internal class ObjectType
    {
        private Type _objectType;
        private Type[] _embeddedObjectTypes;

        internal ObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            this._objectType = objectType;
            this._embeddedObjectTypes = embeddedObjectTypes;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (this.GetType() != obj.GetType())
                return false;

            return obj != null &&
                   this.GetType() == obj.GetType() &&
                   this.ToString() == obj.ToString();
        }

        /// <summary>
        /// This stays consistent with Equals because both are derived from the same ToString text.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// Writes the full name of the object type, then the embedded types' full names in
        /// parentheses, separated by ", ", when the array is not null; an empty array gives "A.B
        /// ()".
        /// </summary>
        public override string ToString()
        {
            LStringBuilder sb = new LStringBuilder();
            sb.Append(_objectType.FullName);
            if (_embeddedObjectTypes != null)
            {
                sb.Append(" (");
                bool bFirst = true;
                foreach (Type t in _embeddedObjectTypes)
                {
                    if (bFirst)
                        bFirst = false;
                    else
                        sb.Append(", ");
                    sb.Append(t.FullName);
                }
                sb.Append(")");
            }

            return sb.ToString();
        }
    }
}
