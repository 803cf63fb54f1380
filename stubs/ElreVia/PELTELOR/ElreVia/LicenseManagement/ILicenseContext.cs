// Stand-in of the host (IDE core) type ILicenseContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>Where licences are looked for (a workstation, a device).</summary>
    public interface ILicenseContext
    {
    }
}
