// Stand-in of the host (IDE core) type ITargetTaskInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The target's limits of a cyclic task's interval.</summary>
    public interface ITargetTaskInfo2 : ITargetTaskInfo
    {
        uint CycleTimeMin { get; }
        uint CycleTimeMax { get; }
        /// <summary>The interval must be a multiple of this (0: any).</summary>
        uint CycleTimeModulo { get; }
    }
}
