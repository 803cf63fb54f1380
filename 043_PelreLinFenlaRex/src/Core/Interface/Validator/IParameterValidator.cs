/*
 * Validates a device object and gives an error message through an out parameter.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface.Validator
{
    public interface IParameterValidator
    {
        bool Validate(IDeviceObject devObj, out string errMsg);
    }
}
