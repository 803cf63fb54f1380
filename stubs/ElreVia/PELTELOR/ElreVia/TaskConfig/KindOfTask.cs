// Stand-in of the host (IDE core) type KindOfTask: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>How a task is triggered.</summary>
    [Core.Components.TypeGuid("{52AC339B-DC14-49DD-9A95-CF32B51CEBC5}")]
    public enum KindOfTask
    {
        /// <summary>Cyclic (interval).</summary>
        NormalTask = 0,
        /// <summary>Triggered by a variable's event.</summary>
        EventTask = 1,
        /// <summary>Triggered by an external (system) event.</summary>
        ExtEventTask = 2,
        ExternalEvent = ExtEventTask,
        /// <summary>Freewheeling.</summary>
        IdleTask = 3,
        /// <summary>Runs while a variable is TRUE.</summary>
        StatusTask = 4,
        /// <summary>Called by another task (a slave task).</summary>
        SlaveTask = 5,
        /// <summary>Synchronized to an external event (e.g. the fieldbus cycle).</summary>
        SynExtTask = 6,
        /// <summary>Called as a program call.</summary>
        PROGRAM_CALL = 7,
        /// <summary>The same as <see cref="NormalTask"/>: cyclic (the name 002 uses).</summary>
        cyclic = NormalTask,
        /// <summary>The same as <see cref="NormalTask"/>: cyclic (the name 259 uses).</summary>
        Interval = NormalTask,
        /// <summary>The same as <see cref="NormalTask"/>: cyclic (the name 170 uses).</summary>
        Cyclic = NormalTask,
        // The name 219 uses (added for this build): a task run at its interval.
        TaskInterval = NormalTask,
        // The name 013 uses (added for this build): a task triggered by an external event.
        External = ExtEventTask
    }
}
