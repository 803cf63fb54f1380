// Stand-in of the host (IDE core) type ITaskConfigObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A task configuration that tells the target's limits for its tasks.</summary>
    public interface ITaskConfigObject2 : ITaskConfigObject
    {
        /// <summary>What kinds of task the target supports and its limits; null when the target doesn't say.</summary>
        ITargetTaskInfo GetITargetTaskInfo();
    }
}
