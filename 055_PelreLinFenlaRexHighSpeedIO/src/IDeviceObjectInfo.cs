/*
 * Groups a settable device instance Guid with read-only target and parent device identifications
 * and an IConfigurationParser.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IDeviceObjectInfo
    {
        Guid DeviceInstanceGuid { get; set; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification TargetDevice { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification ParentDevice { get; }

        IConfigurationParser ConfigParser { get; }
    }
}
