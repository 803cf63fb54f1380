// Stand-in of the host (IDE core) type LicenseContainer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>The kind of container a licence context lists.</summary>
    public enum LicenseContainer
    {
        Workstation = 0,
        Server = 1,
        ShowedInServerContainer = 2,
        Dongle = 3,
        Soft = 4,
    }
}
