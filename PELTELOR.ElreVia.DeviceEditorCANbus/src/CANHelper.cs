// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (its helpers).
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>Questions about CANopen devices.</summary>
    internal static class CANHelper
    {
        /// <summary>
        /// Whether two CANopen device IDs name the same device: their parts (separated by '_', e.g.
        /// vendor ID and product code) are equal as numbers (hexadecimal with "0x", else decimal) or, where
        /// a part is no number, as text without regard to case.
        /// </summary>
        public static bool CompareCANopenDeviceID(string stId1, string stId2)
        {
            if (stId1 == null || stId2 == null)
                return stId1 == stId2;
            string[] parts1 = stId1.Trim().Split('_');
            string[] parts2 = stId2.Trim().Split('_');
            if (parts1.Length != parts2.Length)
                return false;
            for (int i = 0; i < parts1.Length; i++)
            {
                ulong ul1, ul2;
                if (TryParseNumber(parts1[i], out ul1) && TryParseNumber(parts2[i], out ul2))
                {
                    if (ul1 != ul2)
                        return false;
                }
                else if (!string.Equals(parts1[i].Trim(), parts2[i].Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsCANopenSlave(IMetaObjectStub mos)
        {
            int nType = DeviceType(mos);
            return nType == CANConstants.REMOTE_DEVICE || nType == CANConstants.SAFE_REMOTE_DEVICE;
        }

        public static bool IsCANopenModule(IMetaObjectStub mos)
        {
            return DeviceType(mos) == CANConstants.CAN_MODULE_DEVICE;
        }

        /// <summary>The device type of the object's device property; -1 when it is no device.</summary>
        static int DeviceType(IMetaObjectStub mos)
        {
            if (mos != null)
            {
                foreach (IObjectProperty property in mos.Properties)
                {
                    IDeviceProperty deviceProperty = property as IDeviceProperty;
                    if (deviceProperty != null && deviceProperty.DeviceIdentification != null)
                        return deviceProperty.DeviceIdentification.Type;
                }
            }
            return -1;
        }

        static bool TryParseNumber(string stText, out ulong ulValue)
        {
            stText = stText.Trim();
            if (stText.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return ulong.TryParse(stText.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ulValue);
            return ulong.TryParse(stText, NumberStyles.None, CultureInfo.InvariantCulture, out ulValue);
        }
    }
}
