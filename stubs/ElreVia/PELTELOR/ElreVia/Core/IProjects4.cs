// Stand-in of the host (IDE core) type IProjects4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface IProjects4 : IProjects
    {
        /// <summary>Opens the project; bCheckForUpdates asks for updates of its libraries and devices.</summary>
        IProject OpenProject(string stPath, bool bCheckForUpdates, System.Guid[] attributes);
    }
}
