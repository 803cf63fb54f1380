// Stand-in half of the host's device object plug-in (type PlcAlwaysMappingMode): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Which channels are mapped when the PLC always maps (updates) its I/O.</summary>
    public enum PlcAlwaysMappingMode
    {
        OnlyIfUnused,
        AlwaysInBusCycle
    }
}
