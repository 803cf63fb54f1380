/*
 * Contract for deciding whether a device object meets a single stored condition.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using PELTELOR.ElreVia.DeviceObject;

    internal interface IConditionMatcher
    {
        bool IsMatch(IDeviceObject16 devObj);
    }
}
