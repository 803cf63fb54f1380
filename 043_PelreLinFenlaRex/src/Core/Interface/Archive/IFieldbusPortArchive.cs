/*
 * Archive of a port on a fieldbus, holding its ids, types, IP address text and station texts, and
 * naming its fieldbus by GUID.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;
using System;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IFieldbusPortArchive : IPortArchive, IDeltaArchive
    {
        int PortId { get; set; }
        int Type { get; set; }
        int FieldbusType { get; set; }
        string IPAddress { get; set; }
        string StationInfo { get; set; }
        string StationSubInfo { get; set; }
        Guid FieldbusGuid { get; set; }

        IFieldbusPortArchive ConvertFrom(IPort port, List<IBridgeArchive> bridgeArchives);
        /// <summary>
        /// Rebuilding the port needs the device that owns it, along with the fieldbus and bridge
        /// archive lists.
        /// </summary>
        T ConvertTo<T>(IDevice device, List<IFieldbusArchive> fieldbusArchiveList, List<IBridgeArchive> bridgeArchives) where T: IPort, new();
    }
}
