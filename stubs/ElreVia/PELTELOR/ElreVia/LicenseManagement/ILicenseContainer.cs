// Stand-in of the host (IDE core) type ILicenseContainer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>A licence container (dongle, soft container) of a licence context.</summary>
    public interface ILicenseContainer
    {
    }
}
