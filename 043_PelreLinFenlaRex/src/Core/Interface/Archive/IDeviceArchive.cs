/*
 * Common archive of a device, which refers to its parent and its ports by GUID rather than by
 * object reference.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IDeviceArchive: IDeltaArchive
    {
        IDeviceIdentificationArchive DeviceId { get; set; }
        string Annotation { get; set; }
        string DisplayName { get; set; }
        Guid ParentId { get; set; }
        List<Guid> PortGuidList { get; set; }

        IDeviceArchive ConvertFrom(IDevice device);
        T ConvertTo<T>() where T: IDevice, new();
        /// <summary>
        /// The lists passed in hold the other archives that a rebuilt device may refer to through
        /// its GUIDs.
        /// </summary>
        IDevice ConvertTo(List<IDeviceArchive> deviceArchives, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives);
    }
}
