// Stand-in of the host (IDE core) type IRepositorySourceCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The sources (folders) of the device repository.</summary>
    public interface IRepositorySourceCollection : ICollection
    {
        IRepositorySource this[int nIndex] { get; }

        /// <summary>Adds a source of the name (with no location yet) and returns it.</summary>
        IRepositorySource AddRepositorySource(string stName);
    }
}
