/*
 * Validates a device object, records findings in a result and returns whether validation passed.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    internal interface IDeviceValidator
    {
        IDeviceObject16 DeviceObj { get; }
        bool Validate(IValidationResult result);
    }
}
