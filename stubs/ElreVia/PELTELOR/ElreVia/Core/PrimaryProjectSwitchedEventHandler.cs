// Stand-in of the host (IDE core) type PrimaryProjectSwitchedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The primary project changed from <paramref name="oldProject"/> to <paramref name="newProject"/> (either may be null).</summary>
    public delegate void PrimaryProjectSwitchedEventHandler(IProject oldProject, IProject newProject);
}
