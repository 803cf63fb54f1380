/*
 * Maps parameters from a source device object to a target: it is first set up with the source and
 * its connector, then rates a target, tests whether parameters are convertible, or fetches
 * mappings for a target parameter.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping
{
    /// <summary>
    /// This enum is separate from the validators' MatchCode and has Special instead of TypeId and
    /// Device.
    /// </summary>
    public enum MatchCode
    {
        Unknown = 0,
        Common,
        Type,
        Special
    }

    public interface IDeviceMapping
    {
        bool InitSourceDevice(IDeviceObject5 sourceDeviceObj, string sourceConnectorName);

        MatchCode GetMatch(IDeviceObject5 targetDeviceObj, string targetConnectorName);

        bool IsConvertible(IParameter sourceParam, IParameter targetParam);

        bool TryGetMappingParameters(IParameter targetParam, IParameterSet sourceParameterSet, out IList<ParameterMapping> paramMappingList);
    }
}
