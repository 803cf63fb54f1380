// Stand-in of the host (IDE core) type IRepositorySourceCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The sources (folders) of the device repository.</summary>
    public interface IRepositorySourceCollection : IEnumerable
    {
        int Count { get; }

        IRepositorySource this[int nIndex] { get; }
    }
}
