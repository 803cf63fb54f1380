// Stand-in of the host (IDE core) type AlwaysMappingMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>When an always-mapped channel is updated.</summary>
    public enum AlwaysMappingMode
    {
        OnlyIfUnused,
        AlwaysInBusCycle
    }
}
