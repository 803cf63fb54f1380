// Stand-in of the host (IDE core) type IStubTargetSettings: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>Target settings of a device whose description is not installed (they hold nothing).</summary>
    public interface IStubTargetSettings : ITargetSettings
    {
    }
}
