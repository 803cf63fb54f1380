/*
 * Declares writing of device information: adding from a description or removing by identification,
 * each reporting success, plus Save.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// Device Property Writer
    /// </summary>
    public interface IDevicePropertyWriter
    {
        void Save();
        bool AddDeviceInfo(IDeviceDescription deviceDesc);
        bool RemoveDeviceInfo(IDeviceIdentification deviceId);
    }
}
