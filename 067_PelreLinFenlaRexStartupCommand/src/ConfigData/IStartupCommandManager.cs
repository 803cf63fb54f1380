/*
 * Contract for loading the built-in command definitions and checking a device against the
 * supported-device list.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.StartupCommand.ConfigData;

namespace PelreLin.FenlaRex.StartupCommand.ConfigData
{
    interface IStartupCommandManager
    {
        List<IStartupCmd> InitStartupCommands();
        bool IsSupportedDevice(IEnumerable<DeviceInfo> supporteddevices, IDeviceIdentification id);
        List<DeviceInfo> GetSupportedType();
    }
}
