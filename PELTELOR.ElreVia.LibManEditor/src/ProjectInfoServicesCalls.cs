// Missing code of part 141 (library manager editor), written for this build: the project information call the editor makes.
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>The editor passes the signing information by reference (the host's call gives it out).</summary>
    internal static class ProjectInfoServicesCalls
    {
        public static bool GetActivateSigning(this IProjectInfoServices2 services, IProjectInfoObject projectInfo, ref string stSigningInformation)
        {
            return services.GetActivateSigning(projectInfo, out stSigningInformation);
        }
    }
}
