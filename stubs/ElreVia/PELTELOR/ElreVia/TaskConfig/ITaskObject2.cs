// Stand-in of the host (IDE core) type ITaskObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A task that says whether it is implicit (made by the system, not by the user).</summary>
    public interface ITaskObject2 : ITaskObject
    {
        bool Implicit { get; }
    }
}
