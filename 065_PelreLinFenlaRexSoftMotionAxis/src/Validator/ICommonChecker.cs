/*
 * Adds a check that takes a device object, one SDO entry and a validation result, and returns a
 * bool.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface ICommonChecker:IChecker
    {
        bool Check(IDeviceObject deviceObject, ISDOData sdo, IValidationResult result);
    }
}
