// Stand-in of the host (IDE core) type IWorkspaceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.WorkspaceObject
{
    /// <summary>The project's workspace object: it keeps the project's own options (as saved by the option storage).</summary>
    public interface IWorkspaceObject
    {
        byte[] OptionData { get; set; }
    }
}
