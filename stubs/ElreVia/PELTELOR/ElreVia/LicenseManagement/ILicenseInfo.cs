// Stand-in of the host (IDE core) type ILicenseInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>A licence in a container: the product it licenses and its feature map (quantity limit).</summary>
    public interface ILicenseInfo
    {
        uint ProductCode { get; }

        uint FeatureMap { get; }
    }
}
