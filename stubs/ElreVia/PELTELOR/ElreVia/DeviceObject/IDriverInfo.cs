// Stand-in of the host (IDE core) type IDriverInfo: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>What the I/O driver of a device or connector needs. Implemented by the device object plug-in's stand-in half.</summary>
    public interface IDriverInfo
    {
        /// <summary>The libraries (IRequiredLib) the driver needs (a list of them since 056: it reads them by index).</summary>
        IRequiredLibsList RequiredLibs { get; }

        /// <summary>The task that runs the bus cycle (empty: none chosen).</summary>
        string BusCycleTask { get; }

        /// <summary>Whether the driver needs the bus cycle task.</summary>
        bool NeedsBusCycle { get; }
    }
}
