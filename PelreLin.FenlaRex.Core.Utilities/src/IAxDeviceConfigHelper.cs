// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Tells which controller series a device object is.</summary>
    public interface IAxDeviceConfigHelper
    {
        bool IsAX3Controller(IDeviceObject deviceObj);
        bool IsAX332Controller(IDeviceObject deviceObj);
        bool IsAX8Controller(IDeviceObject deviceObj);
        bool IsAX8WithDeltaEthernetController(IDeviceObject deviceObj);
        bool IsAX2Controller(IDeviceObject deviceObj);
        bool IsAX5Controller(IDeviceObject deviceObj);
    }
}
