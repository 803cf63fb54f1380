// Stand-in of the host (IDE core) type InstallationMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>How a package is installed.</summary>
    public enum InstallationMode
    {
        /// <summary>Without asking the user about details, for all users of the machine.</summary>
        NovicePerMachine
    }
}
