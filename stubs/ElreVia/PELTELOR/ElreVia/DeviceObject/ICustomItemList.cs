// Stand-in of the host (IDE core) type ICustomItemList: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The custom items of a device or connector.</summary>
    public interface ICustomItemList : IList
    {
        new ICustomItem this[int nIndex] { get; }
    }
}
