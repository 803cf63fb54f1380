// Stand-in of the host (IDE core) type IDisplayableLicensedSoftwareMetricsItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>An entry of the licence metrics page: a metric provider or a category of them.</summary>
    public interface IDisplayableLicensedSoftwareMetricsItem
    {
        string Description { get; }

        int SortOrder { get; }

        System.Drawing.Icon Icon { get; }
    }
}
