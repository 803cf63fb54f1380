/*
 * Chooses the communication settings implementation for a device object. AX3 and AXC controllers
 * share AX3CommunicationSettings, AX8 controllers get AX8CommunicationSettings, and any other
 * device yields null.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class CommunicationSettingsFactory : ICommunicationSettingsFactory
    {
        public ICommunicationSettings Create(IDeviceObject4 deviceObject)
        {
            // The AX3/AXC test runs first, so a device that also passes the AX8 test gets the AX3
            // variant.
            if (AxDeviceConfigHelper.IsCompatibleAX3Controller(deviceObject) ||
                AxDeviceConfigHelper.IsCompatibleAXCController(deviceObject))
            {
                return new AX3CommunicationSettings(deviceObject);
            }
            else if (AxDeviceConfigHelper.IsCompatibleAX8Controller(deviceObject))
            {
                return new AX8CommunicationSettings(deviceObject);
            }

            return null;
        }
    }
}
