// Stand-in of the host (IDE core) type IDeviceManagerBuffer: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The devices of the projects that a buffer's filter selects.</summary>
    public interface IDeviceManagerBuffer
    {
        IList<Guid> DeviceGuids { get; }
    }
}
