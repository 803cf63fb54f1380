// Stand-in of the host (IDE core) type ILicenseContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>Where licences are looked for (a workstation, a device) and in which kind of container.</summary>
    public interface ILicenseContext
    {
        LicenseTarget Target { get; }

        LicenseContainer Container { get; }
    }
}
