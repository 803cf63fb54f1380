/*
 * Declares a wrapper over device description data: it loads, checks whether a device
 * identification and optional connector match, and returns their parameter list or identifier; a
 * three-state enum names the conversion kind.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface.DDFWrapper
{
    public enum DDFWrapperConvertType
    {
        None = 0, 
        ExactMatch, 
        Convertable
    }

    public interface IDDFWrapper
    {
        bool Load();
        IDDFWrapperParamList GetParameterList(IDeviceIdentification deviceId, string connectorName = null);
        bool IsMatchedDevice(IDeviceIdentification deviceId, string connectorName = null);
        string GetIdentifier(IDeviceIdentification deviceId, string connectorName);
    }
}
