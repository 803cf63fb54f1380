// Stand-in of the host (IDE core) type IRequiredLibsList: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The libraries a driver needs (056 reads them by index).</summary>
    public interface IRequiredLibsList : IList
    {
        new IRequiredLib this[int nIndex] { get; }
    }
}
