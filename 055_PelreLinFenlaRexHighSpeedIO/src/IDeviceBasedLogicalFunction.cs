/*
 * Logical function tied to a device identification, with an int object id that TryGetObjectId
 * reads and SetObjectId assigns.
 */
using PELTELOR.ElreVia.Core.Device;
using System.Text;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IDeviceBasedLogicalFunction : ILogicalFunction
    {
        /// <summary>
        /// Encoder, Pulse Output, custom controller
        /// </summary>
        IDeviceIdentification DeviceId { get; }

        bool TryGetObjectId(out int id);

        void SetObjectId(int id);
    }
}
