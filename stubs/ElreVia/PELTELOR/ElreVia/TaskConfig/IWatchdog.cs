// Stand-in of the host (IDE core) type IWatchdog: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The watchdog settings of a task (implemented by the task object plug-in, 148).</summary>
    public interface IWatchdog
    {
        bool Enabled { get; set; }

        /// <summary>The time as text, in TimeUnit.</summary>
        string Time { get; set; }

        string TimeUnit { get; set; }

        /// <summary>The number of missed cycles, as text.</summary>
        string Sensitivity { get; set; }
    }
}
