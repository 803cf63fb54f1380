// Stand-in of the host (IDE core) type ITaskObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PouObject;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A task of the task configuration. (Members are added as parts need them.)</summary>
    public interface ITaskObject : IObject
    {
        /// <summary>The parameters of the event that triggers the task.</summary>
        IParamInstanceList EventParameters { get; }

        /// <summary>The parameters of the cyclic (interval) trigger.</summary>
        IParamInstanceList IntervalParameters { get; }

        /// <summary>The parameters of the external event trigger.</summary>
        IParamInstanceList ExternalEventParameters { get; }

        /// <summary>The parameters of the freewheeling trigger.</summary>
        IParamInstanceList FreewheelingParameters { get; }

        /// <summary>The name of the task.</summary>
        string Name { get; }

        /// <summary>How the task is triggered.</summary>
        KindOfTask KindOf { get; set; }

        /// <summary>The cycle time of a cyclic task, as written (e.g. "10"), in <see cref="IntervalUnit"/>.</summary>
        string Interval { get; set; }

        /// <summary>The unit of <see cref="Interval"/> ("ms", "µs", ...).</summary>
        string IntervalUnit { get; set; }

        /// <summary>The priority, as written (e.g. "1").</summary>
        string Priority { get; set; }

        /// <summary>The external event of an external-event task.</summary>
        string ExternalEvent { get; set; }

        /// <summary>The POUs the task calls, in call order.</summary>
        IPouObjectList POUs { get; }

        /// <summary>Makes a POU call of that name (not yet added to <see cref="POUs"/>).</summary>
        IPouObject CreatePOU(string stName);

        /// <summary>The task's watchdog settings (259 changes them).</summary>
        IWatchdog Watchdog { get; }
    }
}
