// Written for this build: 034's device manager helpers (controller and online device lookups) (not shipped; only the members its callers use).
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal static class DeviceMgrHelper
    {
    }
}
