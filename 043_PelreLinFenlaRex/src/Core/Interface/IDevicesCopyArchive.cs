using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Device Copy Archieve
    /// </summary>
    public interface IDevicesCopyArchive
    {
        /// <summary>
        /// Source device list
        /// </summary>
        List<IDevice> SourceDeviceList { get; }

        /// <summary>
        /// Device list
        /// </summary>
        List<IDevice> DeviceList { get; }

        /// <summary>
        /// Device data
        /// </summary>
        byte[] DeviceData { get; set; }

        /// <summary>
        /// Convert Source Device List To Archive
        /// </summary>
        void ConvertSourceDeviceListToArchive();

        /// <summary>
        /// Assign Source Device List To DeviceList
        /// </summary>
        void AssignSourceDeviceListToDeviceList();
    }
}
