// Stand-in of the host (IDE core) type IDeviceUserList: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The users of a controller.</summary>
    public interface IDeviceUserList : IEnumerable
    {
        int Count { get; }

        IDeviceUser this[int nIndex] { get; }
    }
}
