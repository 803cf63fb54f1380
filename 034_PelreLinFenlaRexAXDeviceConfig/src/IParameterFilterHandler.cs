/*
 * Adds to IParameterHandler a check of whether a parameter, addressed by connector, id and
 * component path, may be hidden.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IParameterFilterHandler : IParameterHandler
    {
        bool CanHideParamter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath);
    }
}
