// Stand-in of the host (IDE core) type ITargetTaskInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITargetTaskInfo
    {
        /// <summary>Cyclic tasks.</summary>
        bool SupportInterval { get; }
        /// <summary>Event tasks.</summary>
        bool SupportEvent { get; }
        /// <summary>External-event tasks.</summary>
        bool SupportExternal { get; }
        /// <summary>Freewheeling tasks.</summary>
        bool SupportFreewheeling { get; }
        /// <summary>Status tasks.</summary>
        bool SupportStatus { get; }
        /// <summary>The lowest priority a task may have.</summary>
        int MinTaskPriority { get; }
        /// <summary>The highest priority a task may have.</summary>
        int MaxTaskPriority { get; }
        /// <summary>Whether times may be given in microseconds.</summary>
        bool SupportMicroseconds { get; }
    }
}
