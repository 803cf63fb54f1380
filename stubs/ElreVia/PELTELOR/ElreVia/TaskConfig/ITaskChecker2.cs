// Stand-in of the host (IDE core) type ITaskChecker2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>Checks of a task configuration, with the check of a time (interval or watchdog time).</summary>
    public interface ITaskChecker2 : ITaskChecker
    {
        /// <summary>Whether the time in its unit lies between min and max and is a multiple of modulo (0: any).</summary>
        bool CheckInterval(string stTime, string stUnit, uint nMin, uint nMax, uint nModulo);
    }
}
