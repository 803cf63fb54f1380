// Stand-in of the host (IDE core) type IDriverInfo: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>What the I/O driver of a device or connector needs. Implemented by the device object plug-in's stand-in half.</summary>
    public interface IDriverInfo
    {
        /// <summary>The libraries (IRequiredLib) the driver needs.</summary>
        IList RequiredLibs { get; }

        /// <summary>The task that runs the bus cycle (empty: none chosen).</summary>
        string BusCycleTask { get; }
    }
}
