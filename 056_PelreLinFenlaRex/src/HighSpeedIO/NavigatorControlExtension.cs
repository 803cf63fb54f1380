/*
 * Adds a filter to the navigator control that hides high-speed I/O related device objects, and
 * adds no rendering callback. The filter shows everything while a registry value named Enable
 * under the HSIO key is non-empty. Otherwise it reads the device property of each object and hides
 * those whose identification matches one of the Utilities checks. Objects without that property
 * are always shown.
 */
using System;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    [TypeGuid("{0F936B83-E211-40EE-8726-86E2EA79B277}")]
    public class NavigatorControlExtension : INavigatorControlExtension
    {
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return DeltaHSIONavCtrlFilterCallback;
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return null;
        }

        /// <summary>
        /// Returning true keeps the object in the navigator and false hides it; the registry is
        /// read again for each object filtered.
        /// </summary>
        private bool DeltaHSIONavCtrlFilterCallback(INavigatorControl control,
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObject,
            object data)
        {
            string regValue = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Delta Industrial Automation\\BribeLor-AX\\HSIO",
                                         "Enable",
                                         null);
            // Registry.GetValue gives null when the key is missing, so both a missing key and an
            // empty value fall through to the device checks.
            if (regValue != null && "" != regValue) return true;

            Guid DEVICE_PROP_GUID = new Guid(0xcdadfc2b, 0x8598, 0x4621, 0xad, 0x56, 0x5b, 0x1d, 0xf7, 0xdb, 0x91, 0x0f);
            // Objects without this device property are never hidden by the checks below.
            var devProp = metaObject.GetProperty(DEVICE_PROP_GUID) as PELTELOR.ElreVia.DeviceObject.IDeviceProperty;

            if (devProp != null)
            {
                if (IsHiddenObject(devProp.DeviceIdentification, metaObject))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true on the first Utilities check that matches; only the empty-slot check also
        /// uses the meta object, not just the identification.
        /// </summary>
        private bool IsHiddenObject(IDeviceIdentification deviceId, IMetaObjectStub metaObject)
        {
            if (Utilities.IsSsiEncoder(deviceId)) return true;
            if (Utilities.IsEncoderAxis(deviceId)) return true;
            if (Utilities.IsPulseEncoder(deviceId)) return true;
            if (Utilities.IsCounter(deviceId)) return true;
            if (Utilities.IsTimer(deviceId)) return true;
            if (Utilities.IsCapComp(deviceId)) return true;
            if (Utilities.IsCapture(deviceId)) return true;
            if (Utilities.IsCompare(deviceId)) return true;
            if (Utilities.IsPulseOutput(deviceId)) return true;
            if (Utilities.IsPulseOutputAxis(deviceId)) return true;
            if (Utilities.IsEmptySlot(deviceId, metaObject)) return true;

            return false;
        }
    }
}
