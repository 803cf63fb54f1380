// Stand-in of the host (IDE core) type IFbInstanceList: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The function block instances of a required library, in order.</summary>
    public interface IFbInstanceList : IEnumerable
    {
        int Count { get; }

        IFbInstance this[int nIndex] { get; }
    }
}
