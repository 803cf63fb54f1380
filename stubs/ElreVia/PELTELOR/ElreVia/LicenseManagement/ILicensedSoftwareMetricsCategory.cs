// Stand-in of the host (IDE core) type ILicensedSoftwareMetricsCategory: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>A category under which metric providers are grouped in the licensed software metrics view.</summary>
    public interface ILicensedSoftwareMetricsCategory : IDisplayableLicensedSoftwareMetricsItem
    {
        string Description { get; }

        Icon Icon { get; }

        int SortOrder { get; }
    }
}
