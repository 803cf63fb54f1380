// Stand-in of the host (IDE core) type IPouObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A POU called by a task (implemented by the task object plug-in, 148).</summary>
    public interface IPouObject
    {
        long Id { get; set; }

        /// <summary>The name of the POU called.</summary>
        string Name { get; set; }

        string Comment { get; set; }
    }
}
