/*
 * Holds PLC IP settings configuration: the controller list, the Ethernet adapter info, a connector
 * id and a list of transform item strings.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// PLC IP settings configuration data
    /// </summary>
    public interface IPLCIPSettingsConfigData
    {
        IEnumerable<IDeviceObjectInfo> ControllerList { get; }

        IDeviceObjectInfo EthernetAdapterInfo { get; }

        int ConnectorId { get; }

        IList<string> TransformItems { get; }
    }
}
