// Stand-in of the host (IDE core) type ITaskPOUCallObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The call of a POU in a task, an object below the task named after the POU (implemented by 148).</summary>
    public interface ITaskPOUCallObject : IObject
    {
        long Id { get; set; }

        string Comment { get; set; }
    }
}
