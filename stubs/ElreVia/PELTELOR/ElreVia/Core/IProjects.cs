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

        IProject CreateProject(string stLocation, string stName, params System.Guid[] attributes);

        /// <summary>Opens the project file (primary when the attributes say so).</summary>
        IProject OpenProject(string stPath, params System.Guid[] attributes);

        /// <summary>The open project with the file, or null.</summary>
        IProject GetProjectByPath(string stPath);

        /// <summary>Opens a project of another format: the converter made by the factory writes it to the target file, which is then opened.</summary>
        IProject ImportProject(string stPath, string stTargetPath, System.Guid converterFactoryGuid, params System.Guid[] attributes);

        /// <summary>Raised before the primary project changes.</summary>
        event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

        /// <summary>Raised when another project becomes the primary one (or none is left).</summary>
        event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        /// <summary>Raised after the primary project was switched (after PrimaryProjectSwitched).</summary>
        event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;
    }
}
