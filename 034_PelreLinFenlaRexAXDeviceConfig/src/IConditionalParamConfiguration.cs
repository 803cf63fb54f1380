/*
 * Declares configuration data that yields the conditional parameters and conditions for a device.
 * Parameters can be selected by device object alone, or narrowed by an operation type string or a
 * connector id. The narrowed lookups and the condition lookup can also take a device
 * identification instead of a device object.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IConditionalParamConfiguration : Itf.IConfigData
    {
        IList<IConditionalParameter> GetParameters(IDeviceObject16 devObj);

        IList<IConditionalParameter> GetParameters(IDeviceObject16 devObj, string operationType);

        IList<IConditionalParameter> GetParameters(IDeviceIdentification deviceId, string operationType);

        IList<IConditionalParameter> GetParameters(IDeviceObject16 devObj, int connectorId);

        IList<IConditionalParameter> GetParameters(IDeviceIdentification deviceId, int connectorId);

        IList<ICondition> GetConditions(IDeviceObject16 devObj);

        IList<ICondition> GetConditions(IDeviceIdentification deviceId);
    }
}
