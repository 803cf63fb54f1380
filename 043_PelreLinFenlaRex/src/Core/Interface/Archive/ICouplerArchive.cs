/*
 * Archive of a coupler, built like a controller archive from the coupler plus port, bridge and
 * device archive lists.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;
namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface ICouplerArchive: IDeviceContainerArchive, IFieldbusDeviceArchive, IDeviceArchive, IDeltaArchive
    {
        ICouplerArchive ConvertFrom(ICoupler coupler, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IDeviceArchive> deviceArchives);
    }
}
