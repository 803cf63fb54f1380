// Stand-in of the host (IDE core) type IRepositoryFileReferenceCollection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The additional files of a device description by key.</summary>
    public interface IRepositoryFileReferenceCollection
    {
        /// <summary>The file of the key, when it can be opened; else null.</summary>
        IRepositoryFileReference this[string stKey] { get; }

        string[] FileRefKeys { get; }
    }
}
