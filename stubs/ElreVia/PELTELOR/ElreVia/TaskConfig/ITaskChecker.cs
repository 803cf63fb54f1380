// Stand-in of the host (IDE core) type ITaskChecker: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The checks of a task configuration (the later versions add the checks).</summary>
    public interface ITaskChecker
    {
    }
}
