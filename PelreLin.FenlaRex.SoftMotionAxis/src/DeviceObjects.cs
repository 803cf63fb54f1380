// Written for this build: a device's connector of an id, as 065's validators take it from a device object (the stand-in's
// device object has no such member): 065's Utility.GetConnector.
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal static class DeviceObjects
    {
        public static IConnector GetConnector(this IDeviceObject deviceObject, int connectorId)
        {
            return Utility.GetConnector(deviceObject, connectorId);
        }
    }
}
