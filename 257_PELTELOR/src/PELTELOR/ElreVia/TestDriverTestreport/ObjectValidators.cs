/*
 * Classifies project objects by fetching their meta object stub from ObjectMgr and testing the
 * stub's ObjectType against marker interfaces. TranslatedValue pairs a display string with a
 * stored string. Its static lookups let callers move from one to the other by scanning an array.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
    internal static class ObjectValidators
    {
        /// <summary>
        /// Looks up the stub by project handle and GUID, then delegates to the stub overload so
        /// both overloads share one rule.
        /// </summary>
        internal static bool IsDeviceObject(int projectHandle, Guid objGuid)
        {
            return ObjectValidators.IsDeviceObject(ObjectMgr.GetMetaObjectStub(projectHandle, objGuid));
        }

        internal static bool IsDeviceObject(IMetaObjectStub metaObj)
        {
            // IsAssignableFrom is true when ObjectType is the interface itself or implements it.
            // As a result, explicit connectors count as device objects too.
            if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType)
                               || typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
            {
                return true;
            }

            return false;
        }
        public static bool IsLibManObject(int projectHandle, Guid objGuid)
        {
            IMetaObjectStub metaObj = ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);

            // Uses the same stub lookup as IsDeviceObject, but tests only against ILibManObject.
            if (typeof(ILibManObject).IsAssignableFrom(metaObj.ObjectType))
            {
                return true;
            }

            return false;
        }

    }


    internal class TranslatedValue
    {
        private readonly string _translated;
        private readonly string _value;

        internal TranslatedValue(string translated, string value)
        {
            _translated = translated;
            _value = value;
        }

        internal string Translated { get { return _translated; } }
        internal string Value { get { return _value; } }

        /// <summary>
        /// Anywhere this object is turned into text, the translated form appears rather than the
        /// stored value.
        /// </summary>
        public override string ToString()
        {
            return _translated;
        }

        public override int GetHashCode()
        {
            // Combines both strings with XOR, which matches Equals because Equals requires both
            // strings to match. Both fields must be non-null here and in Equals.
            return _translated.GetHashCode() ^ _value.GetHashCode();
        }


        public override bool Equals(object obj)
        {
            if (!(obj is TranslatedValue)) return false;

            TranslatedValue tv = (TranslatedValue)obj;

            return _translated.Equals(tv._translated) && _value.Equals(tv._value);
        }

        /// <summary>
        /// Scans the array in order and returns the first entry whose stored value matches exactly
        /// (case-sensitive). If the array is empty or nothing matches, it returns null.
        /// </summary>
        internal static TranslatedValue GetByValue(TranslatedValue[] array, string value)
        {
            foreach (TranslatedValue a in array)
            {
                if (a._value.Equals(value))
                {
                    return a;
                }
            }

            return null;
        }

        /// <summary>
        /// Works the same way as GetByValue but matches on the display string. Among duplicates,
        /// the first entry wins.
        /// </summary>
        internal static TranslatedValue GetByTranslated(TranslatedValue[] array, string translated)
        {
            foreach (TranslatedValue a in array)
            {
                if (a._translated.Equals(translated))
                {
                    return a;
                }
            }

            return null;
        }

    }
}
