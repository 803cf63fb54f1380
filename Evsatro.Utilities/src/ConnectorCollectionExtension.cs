// Missing family code (Evsatro.Utilities), written for this build: a device's connector by its interface name, as 166 calls it.
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace Evsatro.Utilities
{
    public static class ConnectorCollectionExtension
    {
        /// <summary>The first connector of that interface name (ordinal); null when none.</summary>
        public static IConnector GetConnector(this IConnectorCollection connectors, string interfaceName)
        {
            return connectors?.OfType<IConnector>().FirstOrDefault(c => c.Interface == interfaceName);
        }
    }
}
