// Stand-in of the host (IDE core) type IRepositoryFileReference: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A file a device description refers to (e.g. its icon), kept in the repository.</summary>
    public interface IRepositoryFileReference
    {
        string Name { get; }

        /// <summary>Opens the file; null when the reference names none.</summary>
        Stream OpenFileStream();
    }
}
