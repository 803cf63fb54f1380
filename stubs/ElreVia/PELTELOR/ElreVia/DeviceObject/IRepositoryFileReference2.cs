// Stand-in of the host (IDE core) type IRepositoryFileReference2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositoryFileReference2 : IRepositoryFileReference
    {
        /// <summary>Where the file is on disk.</summary>
        string GetFilePath { get; }
    }
}
