// Stand-in of the host (IDE core) type IParameter21: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the parameter interface (047 lists a connector's SDO parameters through it).</summary>
    public interface IParameter21 : IParameter20
    {
        /// <summary>The device the parameter belongs to (056's editors read it from a changed parameter).</summary>
        IDeviceObject GetAssociatedDeviceObject { get; }

        /// <summary>The connector whose host parameter this is (null for a device's own parameter).</summary>
        IConnector GetAssociatedConnector { get; }
    }
}
