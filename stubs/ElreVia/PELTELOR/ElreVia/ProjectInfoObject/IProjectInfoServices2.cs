// Stand-in of the host (IDE core) type IProjectInfoServices2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>Project information services, face 2.</summary>
    public interface IProjectInfoServices2 : IProjectInfoServices
    {
        /// <summary>Whether the project information asks for the library to be signed; the signing information found.</summary>
        bool GetActivateSigning(IProjectInfoObject projectInfo, out string stSigningInformation);
    }
}
