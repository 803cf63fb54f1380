// Stand-in of the host (IDE core) type EnumDevicesCallback: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Called for each target a gateway's network scan finds.</summary>
    public delegate void EnumDevicesCallback(ITargetDescription description, IAsyncResult asyncResult);
}
