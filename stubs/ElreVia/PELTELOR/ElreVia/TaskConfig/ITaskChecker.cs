// Stand-in of the host (IDE core) type ITaskChecker: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The checks of a task configuration (the later versions add the checks).</summary>
    public interface ITaskChecker
    {
        /// <summary>Whether the text is a priority between nMin and nMax.</summary>
        bool CheckPriority(string stPriority, int nMin, int nMax);

        /// <summary>Whether the text is a watchdog sensitivity.</summary>
        bool CheckSensitivity(string stSensitivity);

        /// <summary>Whether the text may name a POU a task calls.</summary>
        bool CheckPOUName(string stPouName);
    }
}
