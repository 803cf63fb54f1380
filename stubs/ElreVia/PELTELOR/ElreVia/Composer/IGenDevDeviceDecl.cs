// Stand-in of the host (IDE core) type IGenDevDeviceDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A device the device generator makes for an instance.</summary>
    public interface IGenDevDeviceDecl
    {
        string DeviceID { get; }
        /// <summary>The id of the device it goes below; null at the top.</summary>
        string ParentDeviceID { get; }
    }
}
