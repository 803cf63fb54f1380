// Stand-in of the host (IDE core) type IConnector6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the connector interface; implemented by part 176 (IConnector8): a member added here must be there too.</summary>
    public interface IConnector6 : IConnector5
    {
        /// <summary>Whether the connector's I/O is updated even where no variable is mapped.</summary>
        bool AlwaysMapping { get; set; }
    }
}
