// Stand-in of the host (IDE core) type DeviceObjectInsertInterfaces: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// GetPossibleInterfacesForInsert of device objects and explicit connectors as 029 calls it, as extension members (the
    /// interfaces have implementers without it): the interfaces a device put below it may plug in with.
    /// </summary>
    public static class DeviceObjectInsertInterfaces
    {
        extension(IDeviceObject device)
        {
            /// <summary>
            /// The interfaces of the device's parent connectors (not the explicit ones, which are objects of their own), with
            /// their additional interfaces; null when a device can't be put below it (the stand-in has no numbered places, so
            /// the index does not matter).
            /// </summary>
            public string[] GetPossibleInterfacesForInsert(int nIndex)
            {
                var interfaces = new List<string>();
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.ConnectorRole == ConnectorRole.Parent && !connector.IsExplicit)
                        AddInterfaces(interfaces, connector);
                }
                return interfaces.Count > 0 ? interfaces.ToArray() : null;
            }
        }

        extension(IExplicitConnector connector)
        {
            /// <summary>The interfaces of the connector (with its additional ones); the index does not matter in the stand-in.</summary>
            public string[] GetPossibleInterfacesForInsert(int nIndex)
            {
                var interfaces = new List<string>();
                AddInterfaces(interfaces, connector);
                return interfaces.Count > 0 ? interfaces.ToArray() : null;
            }
        }

        static void AddInterfaces(List<string> interfaces, IConnector connector)
        {
            if (!string.IsNullOrEmpty(connector.Interface) && !interfaces.Contains(connector.Interface))
                interfaces.Add(connector.Interface);
            if (connector is IConnector7 connector7 && connector7.AdditionalInterfaces != null)
                interfaces.AddRange(connector7.AdditionalInterfaces.Cast<string>().Where(i => !interfaces.Contains(i)));
        }
    }
}
