using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// Share the config data between editors
    /// Set the max local input variable
    /// </summary>
    public interface IConfigDataSharer
    {
        /// <summary>
        /// Returns the maximum value for this controller, device description and connector.
        /// </summary>
        int GetMaxVal(IDeviceIdentification controllerID, IDeviceDescription devicedesc, IConnector7 connector);
    }
}
