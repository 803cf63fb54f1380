// Stand-in of the host (IDE core) type IAdapterList: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The adapters of a host connector (slot, var or fixed adapters), enumerated as objects. Implemented by part 176.</summary>
    public interface IAdapterList : IEnumerable
    {

        /// <summary>The number of adapters.</summary>
        int Count { get; }

        /// <summary>The adapter at the position.</summary>
        object this[int nIndex] { get; }
    }
}
