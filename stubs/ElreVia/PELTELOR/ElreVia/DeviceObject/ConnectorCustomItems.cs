// Stand-in of the host (IDE core) type ConnectorCustomItems: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The custom items of a connector (and of a device) as parts call them on IConnector and IDeviceObject (tests'
    /// connectors and devices implement them without): those of an <see cref="IConnector2"/>, else none (null).
    /// </summary>
    public static class ConnectorCustomItems
    {
        extension(IConnector connector)
        {
            public ICustomItemList CustomItems
            {
                get { return (connector as IConnector2)?.CustomItems; }
            }
        }

        extension(IDeviceObject device)
        {
            /// <summary>The custom items of the device: those of an <see cref="IDeviceObject6"/>, else none (null).</summary>
            public ICustomItemList CustomItems
            {
                get { return (device as IDeviceObject6)?.CustomItems; }
            }
        }
    }
}
