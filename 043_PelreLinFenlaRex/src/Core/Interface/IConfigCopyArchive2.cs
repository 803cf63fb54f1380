using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Copy archieve interface for config editor
    /// </summary>
    public interface IConfigCopyArchive2
    {
        /// <summary>
        /// Dictionary of Devices 
        /// key is parent guid
        /// </summary>
        Dictionary<Guid, IDevicesCopyArchive> Devices { get; set; }

        /// <summary>
        /// Get copied device data and list of copied devices by parent Guid
        /// </summary>
        /// <param name="parentGuid">parent device node guid</param>
        /// <param name="devices">device list</param>
        /// <param name="streamDevData">memory stream of device data</param>
        /// <returns></returns>
        bool GetDevicesCopyData(Guid parentGuid, out List<IDevice> devices, out MemoryStream streamDevData);
    }
}
