// Missing family code (Evsatro.Utilities), written for this build: a device's parameter by connector and id, as 166 calls it.
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace Evsatro.Utilities
{
    /// <summary>Finds parameters of devices and connectors.</summary>
    public static class ParameterHelper
    {
        /// <summary>The parameter of that id in the host parameter set of the connector; null when the connector or the parameter is missing.</summary>
        public static IParameter GetConnectorParameter(long parameterId, IConnector connector)
        {
            return connector?.HostParameterSet?.GetParameter(parameterId);
        }

        /// <summary>The parameter of that id of an interface device: in the first of its connectors that holds it; null when none does.</summary>
        public static IParameter GetConnectorParameter(long parameterId, IDeviceObject interfaceDevice)
        {
            return interfaceDevice?.Connectors?.OfType<IConnector>().Select(c => GetConnectorParameter(parameterId, c)).FirstOrDefault(p => p != null);
        }

        /// <summary>The parameter of that id in the device's connector of that id; null when the device, connector or parameter is missing.</summary>
        public static IParameter GetParameter(long parameterId, IDeviceObject deviceObject, int connectorId)
        {
            var connector = deviceObject?.Connectors?.OfType<IConnector>().FirstOrDefault(c => c.ConnectorId == connectorId);
            return GetConnectorParameter(parameterId, connector);
        }
    }
}
