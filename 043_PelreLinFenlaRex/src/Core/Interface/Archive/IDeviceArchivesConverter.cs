/*
 * Turns a device list into separate device, bridge and port archive lists, and rebuilds devices
 * from those lists plus fieldbus archives.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IDeviceArchivesConverter
    {
        void ConvertFrom(List<IDevice> devices, out List<IDeviceArchive> deviceArchives, out List<IBridgeArchive> bridgeArchives, out List<IPortArchive> portArchives);
        List<IDevice> ConvertTo(List<IDeviceArchive> deviceArchives, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives);
    }
}
