// Stand-in of the host (IDE core) type IRepositorySource: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A source (folder) of the device repository.</summary>
    public interface IRepositorySource
    {
        string RepositoryName { get; }
    }
}
