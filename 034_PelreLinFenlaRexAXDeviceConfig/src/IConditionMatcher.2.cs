/*
 * Declares a single yes-or-no test against an IDeviceObject16.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IConditionMatcher
    {
        bool IsMatch(IDeviceObject16 devObj);
    }
}
