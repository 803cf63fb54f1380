// Stand-in of the host (IDE core) type ITargetTaskInfo7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The target's limit of a task's watchdog time.</summary>
    public interface ITargetTaskInfo7 : ITargetTaskInfo2
    {
        int WatchDogTimeMax { get; }
    }
}
