/*
 * Device archive whose conversion needs the port and bridge archive lists; rebuilding also takes
 * fieldbus archives and a device type with a parameterless constructor.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;
namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IFieldbusDeviceArchive : IDeviceArchive, IDeltaArchive
    {
        IDeviceArchive ConvertFrom(IDevice device, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives);
        T ConvertTo<T>(List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives) where T: IDevice, new();
    }
}
