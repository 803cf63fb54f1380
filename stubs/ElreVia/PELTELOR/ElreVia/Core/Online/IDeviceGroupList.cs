// Stand-in of the host (IDE core) type IDeviceGroupList: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The user groups of a controller.</summary>
    public interface IDeviceGroupList : IEnumerable
    {
        int Count { get; }

        IDeviceGroup this[int nIndex] { get; }
    }
}
