// Stand-in of the host (IDE core) type RuntimeStatus: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Run-time state flags of a device module.</summary>
    [Flags]
    public enum RuntimeStatus
    {
        NoDriver = 0x1,
        NoModule = 0x2,
        NoConfiguration = 0x4,
        HasModuleError = 0x8,
        HasBusError = 0x10,
        HasDiagnosisStatus = 0x20,
        ModuleNotRunning = 0x40,
    }
}
