using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Links a logical function to the device instance it belongs to and to that device's parser.
    /// </summary>
    public interface IDeviceObjectInfo
    {
        Guid DeviceInstanceGuid { get; set; }

        _3S.ElreVia.Core.Device.IDeviceIdentification TargetDevice { get; }

        _3S.ElreVia.Core.Device.IDeviceIdentification ParentDevice { get; }

        IConfigurationParser ConfigParser { get; }
    }
}
