// Stand-in of the host (IDE core) type LicenseTarget: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>Whose licences a licence context holds.</summary>
    public enum LicenseTarget
    {
        Workstation = 0,
        Device = 1,
        LocalPCWorkstation = 2,
    }
}
