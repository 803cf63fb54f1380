// Stand-in of the host (IDE core) type IConnector2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the connector interface; implemented by part 176 (IConnector8): a member added here must be there too.</summary>
    public interface IConnector2 : IConnector
    {
        /// <summary>Whether the connector's driver needs the bus cycle task.</summary>
        bool NeedsBusCycle { get; }

        /// <summary>The custom items of the connector.</summary>
        ICustomItemList CustomItems { get; }

        /// <summary>The adapters of the connector (slots, fixed modules); null when it has none.</summary>
        IAdapterList Adapters { get; }

        /// <summary>The I/O driver settings of the connector.</summary>
        IDriverInfo DriverInfo { get; }
    }
}
