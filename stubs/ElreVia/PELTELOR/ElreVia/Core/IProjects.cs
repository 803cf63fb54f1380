// Stand-in of the host (IDE core) type IProjects: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The projects open in the engine.</summary>
    public interface IProjects
    {
        IProject PrimaryProject { get; }

        IProject[] Projects { get; }

        IProject GetProjectByHandle(int nProjectHandle);

        /// <summary>Creates an empty project (held in memory) for the file path.</summary>
        IProject CreateProject(string stPath, bool bPrimary);

        IProject CreateProject(string stLocation, string stName, params ProjectAttributes[] attributes);

        /// <summary>Opens the project file (primary when the attributes say so).</summary>
        IProject OpenProject(string stPath, params ProjectAttributes[] attributes);

        /// <summary>Raised when another project becomes the primary one (or none is left).</summary>
        event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
    }
}
