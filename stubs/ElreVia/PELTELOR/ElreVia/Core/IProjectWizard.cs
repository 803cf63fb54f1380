// Stand-in of the host (IDE core) type IProjectWizard: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>A wizard of the "new project" dialog: creates and fills the project.</summary>
    public interface IProjectWizard
    {
        /// <summary>The new project; null when the user cancelled.</summary>
        IProject Execute(string stProjectName, string stProjectLocation);
    }
}
