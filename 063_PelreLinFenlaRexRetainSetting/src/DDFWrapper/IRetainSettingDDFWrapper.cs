/*
 * Declares reads of retain settings (address range, alignment, memory mode) for a device object,
 * plus a check of whether a device identification matches this settings source.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.RetainSetting.DDFWrapper
{
    public interface IRetainSettingDDFWrapper
    {
        UInt32 GetStartAddress(IDeviceObject5 deviceObject);

        UInt32 GetStartAddressDefaultValue(IDeviceObject5 deviceObject);

        UInt32 GetEndAddress(IDeviceObject5 deviceObject);

        /// <summary>
        /// Nullable, unlike the start address default value.
        /// </summary>
        UInt32? GetEndAddressDefaultValue(IDeviceObject5 deviceObject);

        /// <summary>
        /// Null means the stored text did not parse as a RetainMode.
        /// </summary>
        ViewModel.RetainMode? GetRetainMemoryMode(IDeviceObject5 deviceObject);

        bool IsTargetDevice(IDeviceIdentification deviceId);

        UInt32 GetMAddressAlign(IDeviceObject5 deviceObject);
    }
}
