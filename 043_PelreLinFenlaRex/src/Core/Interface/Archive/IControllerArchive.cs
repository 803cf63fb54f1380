/*
 * Archive of a controller, built by ConvertFrom from the controller plus port, bridge and device
 * archive lists built before it.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IControllerArchive: IDeviceContainerArchive, IFieldbusDeviceArchive, IDeviceArchive, IDeltaArchive
    {
        IControllerArchive ConvertFrom(IController controller, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IDeviceArchive> deviceArchives);
    }
}
