// Stand-in of the host (IDE core) type IProjects5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Newer face of the projects.</summary>
    public interface IProjects5 : IProjects
    {
        /// <summary>Creates a project file &lt;location&gt;/&lt;name&gt;.project with the attributes.</summary>
        IProject CreateProject(string stLocation, string stName, params System.Guid[] attributes);

        /// <summary>A project made from a project source (no file is read) with the profile.</summary>
        IProject CreateProject(string stLocation, string stName, string stProfileName, Components.Profile profile, IProjectSource source, System.Guid[] attributes);

        /// <summary>Raised after the primary project changed (after PrimaryProjectSwitched).</summary>
        event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;
    }
}
