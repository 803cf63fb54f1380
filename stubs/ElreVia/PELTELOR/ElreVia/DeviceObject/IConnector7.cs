// Stand-in of the host (IDE core) type IConnector7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the connector interface; implemented by part 176 (IConnector8): a member added here must be there too.</summary>
    public interface IConnector7 : IConnector6
    {
        /// <summary>Further interface names the connector matches beside <see cref="IConnector.Interface"/> (strings).</summary>
        System.Collections.ArrayList AdditionalInterfaces { get; }
    }
}
