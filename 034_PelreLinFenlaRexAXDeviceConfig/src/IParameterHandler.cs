/*
 * Base checks shared by parameter handlers: whether a device connector is monitored, and whether
 * an addressed parameter is a condition parameter.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IParameterHandler
    {
        bool IsConnectorMonitored(IDeviceObject devObj, int connectorId);
        bool IsConditionParameter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath);
    }
}
