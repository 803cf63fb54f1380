// Missing vendor code (CodeBase.Extensions), written for this build from its caller (013's property definitions read the
// connectors of a device description); not the vendor's own file. Compiled into 013_CodeBase.
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Extensions
{
    public static class DeviceDescriptionExtension
    {
        extension(IDeviceDescription deviceDescription)
        {
            /// <summary>The connectors of the description (a description of the newer kind has them; null for another).</summary>
            public IConnectorCollection Connectors
            {
                get { return (deviceDescription as IDeviceDescription2)?.Connectors; }
            }
        }
    }
}
