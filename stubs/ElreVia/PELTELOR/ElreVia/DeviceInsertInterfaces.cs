// Stand-in of the host (IDE core) type DeviceInsertInterfaces: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// GetPossibleInterfacesForInsert as the device pages of 247 and 261 call it (extension members: the interfaces have
    /// implementers in the repository without it; in the root namespace, so that every caller below it sees them): the
    /// interfaces of the child connectors of a device (or of an explicit connector), that is what a device inserted
    /// below it at that position must plug into. The stand-in's devices take children at any position alike.
    /// </summary>
    public static class DeviceInsertInterfaces
    {
        static string[] ChildInterfaces(IEnumerable<IConnector> connectors)
        {
            var interfaces = new List<string>();
            foreach (IConnector connector in connectors)
            {
                if (connector.ConnectorRole == ConnectorRole.Child && !interfaces.Contains(connector.Interface))
                    interfaces.Add(connector.Interface);
            }
            return interfaces.ToArray();
        }

        static IEnumerable<IConnector> Of(IConnectorCollection connectors)
        {
            if (connectors == null)
                yield break;
            foreach (IConnector connector in connectors)
                yield return connector;
        }

        extension(IDeviceObject device)
        {
            public string[] GetPossibleInterfacesForInsert(int nInsertPosition)
            {
                return ChildInterfaces(Of(device.Connectors));
            }
        }

        extension(IExplicitConnector connector)
        {
            public string[] GetPossibleInterfacesForInsert(int nInsertPosition)
            {
                return ChildInterfaces(new IConnector[] { connector });
            }
        }
    }
}
