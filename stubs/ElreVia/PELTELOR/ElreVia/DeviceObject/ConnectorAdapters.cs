// Stand-in of the host (IDE core) type ConnectorAdapters: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The adapters of any connector (kept on IConnector2), as an extension member.</summary>
    public static class ConnectorAdapters
    {
        extension(IConnector connector)
        {
            /// <summary>The adapters of the connector; null when it has none.</summary>
            public IAdapterList Adapters
            {
                get { return (connector as IConnector2)?.Adapters; }
            }
        }
    }
}
