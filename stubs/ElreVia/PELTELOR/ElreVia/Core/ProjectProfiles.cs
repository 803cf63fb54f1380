// Stand-in of the host (IDE core) type ProjectProfiles: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Members of IProject as the parts call them. IProject has implementers in the repository without them,
    /// so they are extension members that work on any project through the object manager.
    /// </summary>
    public static class ProjectProfiles
    {
        /// <summary>The profile the project was made with; false when it has none.</summary>
        public static bool GetProfile(this IProject project, out Profile profile, out string stProfileName)
        {
            ((IObjectManager7)SystemInstances.ObjectMgr).GetProfile(project.Handle, out profile, out stProfileName);
            return profile != null;
        }
    }
}
