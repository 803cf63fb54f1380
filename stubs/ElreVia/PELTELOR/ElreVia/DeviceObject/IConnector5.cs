// Stand-in of the host (IDE core) type IConnector5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the connector interface; implemented by part 176 (IConnector8): a member added here must be there too.</summary>
    public interface IConnector5 : IConnector4
    {
        /// <summary>An iterator of the I/O tree that starts at this connector.</summary>
        IIoModuleIterator CreateModuleIterator();
    }
}
