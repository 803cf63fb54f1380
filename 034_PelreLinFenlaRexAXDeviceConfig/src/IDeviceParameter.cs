/*
 * Identifies a parameter by device object, connector id, parameter id and component path, and
 * exposes its data element.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IDeviceParameter
    {
        IDeviceObject DeviceObject { get; }

        int ConnectorId { get; }

        long ParameterId { get; }

        string[] ComponentPath { get; }

        IDataElement DataElement { get; }
    }
}
