/*
 * Extends IParameterHandler with a check for whether a parameter, addressed by connector, id and
 * component path segments, has a conditional value, and with a getter for that value.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IConditionalValueHandler : IParameterHandler
    {
        bool IsConditionalValueParameter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath);

        IElementValue GetConditionalValue(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath);
    }
}
