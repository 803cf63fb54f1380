// Stand-in of the host (IDE core) type ITaskChecker6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>Checks of a task configuration, with the check of a new task's name.</summary>
    public interface ITaskChecker6 : ITaskChecker
    {
        /// <summary>Whether the name may be given to a task; if not, stMessage says why.</summary>
        bool CheckTaskName(string stName, ref string stMessage);
    }
}
