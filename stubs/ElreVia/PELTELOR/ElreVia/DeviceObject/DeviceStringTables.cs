// Stand-in of the host (IDE core) type DeviceStringTables: a plain replacement so the parts compile and run; not the real host.
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// StringTable3 as parts call it on <see cref="IDeviceObject14"/> (an extension member: the interface has implementers
    /// without it): the localized texts of the device, those of its first connector's parameters (null: it has none).
    /// </summary>
    public static class DeviceStringTables
    {
        extension(IDeviceObject14 device)
        {
            public IStringTable3 StringTable3
            {
                get
                {
                    var connector = device?.Connectors?.Cast<IConnector>().FirstOrDefault();
                    return (connector?.HostParameterSet as IParameterSet2)?.StringTable as IStringTable3;
                }
            }
        }
    }
}
