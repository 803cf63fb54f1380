using PelreLin.FenlaRex.Core.Interface.Archive;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store Slave Copy data of project archive.
    /// </summary>
    [StorageVersion("1.0.0.3")]
    [TypeGuid("{3DBB756F-AC83-41F8-ABD5-94ACBC4FD254}")]
    internal class SlaveCopyArchive : SlaveArchive
    {
        /// <summary>
        /// Property to create FieldbusPort Copy Archive.
        /// </summary>
        /// <returns>FieldbusPortCopyArchive instance</returns>
        protected override IFieldbusPortArchive CreateFieldbusPortArchive()
        {
            return new FieldbusPortCopyArchive();
        }

        /// <summary>
        /// Check if parent controllers in the device are unknown.
        /// </summary>
        /// <param name="device">Device to be checked.</param>
        /// <returns>True if unknown, otherwise false</returns>
        protected override bool AreConnectControllersUnknown(PelreLin.FenlaRex.Devices.Interface.IDevice device)
        {
            // In copy archive, unknown controller can be accepted.
            // So simply return false to indicate that connect controllers are not treated as unknown
            return false;
        }
    }

}
