// Stand-in of the host (IDE core) type IDeviceCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A list of device descriptions (of <see cref="IDeviceDescription"/>). Implemented by part 176 (DeviceCollection).</summary>
    public interface IDeviceCollection : ICollection
    {
    }
}
