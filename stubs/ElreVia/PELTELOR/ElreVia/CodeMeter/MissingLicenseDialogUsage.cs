// Stand-in of the host (IDE core) type MissingLicenseDialogUsage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>When the missing licence dialog is shown (same names as ReporterUsage).</summary>
    public enum MissingLicenseDialogUsage
    {
        Startup,
        Runtime
    }
}
