/*
 * Archive of a device that holds other devices, built from the device plus port, bridge and device
 * archives; ConvertTo rebuilds it from device archives alone.
 */
using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface INIODeviceArchive: IDeviceContainerArchive, IFieldbusDeviceArchive, IDeviceArchive, IDeltaArchive
    {
        INIODeviceArchive ConvertFrom(INIODevice nioDevice, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IDeviceArchive> deviceArchives);
        INIODevice ConvertTo(List<IDeviceArchive> deviceArchives);
    }
}
