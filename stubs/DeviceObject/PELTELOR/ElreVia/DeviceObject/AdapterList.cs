// Stand-in half of the host's device object plug-in (type AdapterList): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The adapters of a connector (the stand-in's connectors have none: nothing is plugged into them).</summary>
    internal class AdapterList : ArrayList, IAdapterList
    {
    }
}
