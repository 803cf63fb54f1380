// Stand-in of the host (IDE core) type ITaskConfigObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The task configuration of an application (its children are the tasks).</summary>
    public interface ITaskConfigObject : IObject
    {
        /// <summary>The checks of the configuration (e.g. of task names); null: none.</summary>
        ITaskChecker Checker { get; }
    }
}
