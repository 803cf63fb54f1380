// Stand-in of the host (IDE core) type ILicenseRepositoryService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>Lets the user choose licences from a licence repository; null when cancelled.</summary>
    public delegate ILicenseRepositoryResult ILicenseRepositoryService();
}
