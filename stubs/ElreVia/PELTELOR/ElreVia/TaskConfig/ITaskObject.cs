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
    }
}
