// Stand-in of the host (IDE core) type DeviceDescriptions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Members of every device description that the stand-in keeps on IDeviceDescription2 (see there), as extension members.</summary>
    public static class DeviceDescriptions
    {
        extension(IDeviceDescription description)
        {
            /// <summary>The connectors the description gives a device; null when the description has none.</summary>
            public IConnectorCollection Connectors
            {
                get { return (description as IDeviceDescription2)?.Connectors; }
            }
        }
    }
}
