/*
 * Builds an ICommunicationSettings for a given IDeviceObject4.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface ICommunicationSettingsFactory
    {
        ICommunicationSettings Create(IDeviceObject4 deviceObject);
    }
}
