/*
 * Archive of a device that holds other devices, which it lists by GUID in two separate lists.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface.Archive;
using System;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IDeviceContainerArchive : IFieldbusDeviceArchive, IDeviceArchive, IDeltaArchive
    {
        List<Guid> DeviceGuidList { get; set; }
        List<Guid> LeftDeviceGuidList { get; set; }
    }
}
