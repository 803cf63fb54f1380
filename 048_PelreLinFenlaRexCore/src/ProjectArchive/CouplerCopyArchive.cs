using PelreLin.FenlaRex.Core.Interface.Archive;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store Coupler copy data
    /// </summary>
    [StorageVersion("1.0.0.3")]
    [TypeGuid("{2DC18C98-5AFE-4BC4-8C99-7A57C9F2DC29}")]
    internal class CouplerCopyArchive : CouplerArchive
    {
        /// <summary>
        /// Property to create FieldbusPort Copy Archive.
        /// </summary>
        /// <returns>Instance of FieldbusPortCopyArchive.</returns>
        protected override IFieldbusPortArchive CreateFieldbusPortArchive()
        {
            // Copy archives store fieldbus ports in their copy form, so ports read back through
            // the copy path.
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
