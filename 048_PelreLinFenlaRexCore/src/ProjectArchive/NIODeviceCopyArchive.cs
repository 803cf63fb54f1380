using PelreLin.FenlaRex.Core.Interface.Archive;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Devices;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store NIODevice Copy data.
    /// </summary>
    [StorageVersion("1.4.0.0")]
    [TypeGuid("{C4B04030-B99A-40AC-A036-C8CCCE558208}")]
    internal class NIODeviceCopyArchive : NIODeviceArchive
    {
        /// <summary>
        /// Convert to Device instance
        /// </summary>
        /// <param name="deviceArchives">List of all device archive.</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <param name="fieldbusArchives">List of all fieldbus archive.</param>
        public override PelreLin.FenlaRex.Devices.Interface.IDevice ConvertTo(
            System.Collections.Generic.List<IDeviceArchive> deviceArchives, 
            System.Collections.Generic.List<IPortArchive> portArchives, 
            System.Collections.Generic.List<IBridgeArchive> bridgeArchives, 
            System.Collections.Generic.List<IFieldbusArchive> fieldbusArchives)
        {
            // Copy archives send the general conversion to the NIO-specific one, so copies rebuild
            // while the base class returns null.
            return ConvertTo(deviceArchives);
        }
    }

}
