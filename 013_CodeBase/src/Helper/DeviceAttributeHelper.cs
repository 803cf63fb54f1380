/*
 * Reads, checks and writes device object attributes, which are held as strings and converted to
 * and from IConvertible types with the invariant culture. Stub overloads check the object type and
 * hand over to the IDeviceObject readers, while IDeviceObject and typed setters turn their input
 * into a stub and string values. String setters for a stub run the editor overloads inside
 * GenericEditor.TryModifyAndSaveObject. The editor overloads compare with the current value, so an
 * unchanged attribute never requests a writable object.
 */
using System;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using CodeBase.Extensions;

using CodeObject;
using NetExtensions;

namespace CodeBase.Helper
{
    public static class DeviceAttributeHelper
    {
        #region TryGet

        public static bool TryGetDeviceAttribute<T>(IMetaObjectStub deviceStub, string attributeName, out T value)
            where T : IConvertible
        {
            // A stub that isn't a device object yields false and default(T) instead of throwing.
            if (deviceStub.IsType<IDeviceObject>() == false)
            {
                value = default( T );
                return false;
            }

            return TryGetDeviceAttribute(deviceStub.To<IDeviceObject>(), attributeName, out value);
        }

        public static bool TryGetDeviceAttribute<T>(IDeviceObject deviceObject, string attributeName, out T value)
            where T : IConvertible
        {
            if (deviceObject == null || string.IsNullOrEmpty(attributeName))
            {
                value = default( T );
                return false;
            }

            string stringValue = deviceObject.Attributes[attributeName];
            // A missing attribute and an empty string both count as absent here, whereas
            // HasDeviceAttribute treats an empty string as present.
            if (string.IsNullOrEmpty(stringValue))
            {
                value = default( T );
                return false;
            }

            try
            {
                // Parsing uses the invariant culture, matching the setters: "1.5" becomes the
                // double 1.5 on any machine, while "abc" as int raises FormatException and "300"
                // as byte raises OverflowException, both ending in false.
                value = ( T ) Convert.ChangeType(stringValue, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when(ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentNullException)
            {
                value = default( T );
                return false;
            }
        }

        #endregion

        #region Set

        public static void SetDeviceAttribute<T>(IMetaObjectStub deviceStub, string attributeName, T value)
            where T : IConvertible
        {
            // Formatted with the invariant culture so TryGetDeviceAttribute can parse it back,
            // e.g. 1.5 is stored as "1.5", not "1,5".
            var convertedValue = value.ToString(CultureInfo.InvariantCulture);
            SetDeviceAttribute(deviceStub, attributeName, convertedValue);
        }

        public static void SetDeviceAttribute<T>(IDeviceObject deviceObject, string attributeName, T value)
            where T : IConvertible
        {
            SetDeviceAttribute(deviceObject.ToStub(), attributeName, value);
        }

        public static void SetDeviceAttribute(IMetaObjectStub deviceStub, string attributeName, string value)
        {
            deviceStub.RequireStubNotNullAndOfType<IDeviceObject>(nameof(deviceStub));

            // The change is made in the editor callback, leaving loading and saving to
            // TryModifyAndSaveObject.
            EditorHelper.ToGenericEditor(deviceStub).TryModifyAndSaveObject(editor =>
            {
                SetDeviceAttribute(editor, attributeName, value);
            });
        }

        public static void SetDeviceAttribute(IEditor deviceEditor, string attributeName, string value)
        {
            deviceEditor.RequireArgNotNull(nameof(deviceEditor));

            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("The attribute name can't be null or empty.", nameof(attributeName));
            }

            // Reading through the read-only object first lets an unchanged value return without
            // requesting a writable one: with "5" stored, setting "5" returns here. An empty
            // stored value reads as absent, so it is always overwritten.
            if (TryGetDeviceAttribute(deviceEditor.GetObject<IDeviceObject>(), attributeName, out string original) && (value == original))
            {
                return;
            }

            // GetObject(true) is reached only when the value differs or was absent.
            deviceEditor.GetObject<IDeviceObject>(true).Attributes[attributeName] = value;
        }

        public static void SetDeviceAttribute(IDeviceObject deviceObject, string attributeName, string value)
        {
            SetDeviceAttribute(deviceObject.ToStub(), attributeName, value);
        }

        public static void SetDeviceAttributes(IDeviceObject deviceObject, params ( string attributeName,string value )[] attributeDatas)
        {
            SetDeviceAttributes(deviceObject.ToStub(), attributeDatas);
        }

        public static void SetDeviceAttributes<T>(IMetaObjectStub deviceStub, params (string attributeName, T value)[] attributeDatas)
            where T : IConvertible
        {
            // Each value is formatted before the editor is opened, giving (name, string) pairs
            // that select the non-generic string overload.
            var test = attributeDatas
                .Select(t => (t.attributeName, convertedValue: t.value.ToString(CultureInfo.InvariantCulture)))
                .ToArray();

            SetDeviceAttributes(deviceStub, test);
        }

        public static void SetDeviceAttributes<T>(IDeviceObject deviceObject, params (string attributeName, T value)[] attributeDatas)
            where T : IConvertible
        {
            SetDeviceAttributes(deviceObject.ToStub(), attributeDatas);
        }


        public static void SetDeviceAttributes(IMetaObjectStub deviceStub, params (string attributeName, string value)[] attributeDatas)
        {
            deviceStub.RequireStubNotNullAndOfType<IDeviceObject>(nameof(deviceStub));

            EditorHelper.ToGenericEditor(deviceStub).TryModifyAndSaveObject(editor =>
            {
                SetDeviceAttributes(editor, attributeDatas);
            });
        }

        public static void SetDeviceAttributes(IEditor deviceEditor, params (string attributeName, string value)[] attributeDatas)
        {
            deviceEditor.RequireArgNotNull(nameof(deviceEditor));

            // Starts on the read-only object and switches to the writable one after the first
            // change, so later pairs are compared with values already written in this call: with
            // "A" stored as "0", [("A","1"),("A","1")] writes once and skips the second pair.
            IDeviceObject deviceObject = deviceEditor.GetObject<IDeviceObject>();
            foreach (var attributeData in attributeDatas)
            {
                var attributeName = attributeData.attributeName;
                var value = attributeData.value;

                // Names are checked one at a time, so an empty name in the second pair throws
                // after the first pair has already been set on the editor's object.
                if (string.IsNullOrEmpty(attributeName))
                {
                    throw new ArgumentException("None of the attribute names can be null or empty.", nameof(attributeDatas));
                }

                if (TryGetDeviceAttribute(deviceObject, attributeName, out string original) && (value == original))
                {
                    continue;
                }

                deviceObject = deviceEditor.GetObject<IDeviceObject>(true);
                deviceObject.Attributes[attributeName] = value;
            }
        }

        #endregion
        #region Has

        public static bool HasDeviceAttribute(IDeviceObject deviceObject, string attributeName)
        {
            if (deviceObject == null || string.IsNullOrEmpty(attributeName))
            {
                return false;
            }

            // Any non-null value, including an empty string, counts as present.
            return deviceObject.Attributes[attributeName] != null;
        }

        public static bool HasDeviceAttribute(IMetaObjectStub deviceStub, string attributeName)
        {
            if (deviceStub.IsType<IDeviceObject>() == false)
            {
                return false;
            }

            return HasDeviceAttribute(deviceStub.To<IDeviceObject>(), attributeName);
        }

        #endregion
    }
}
