// Stand-in of the host (IDE core) type MissingLicenseDialogResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CodeMeter
{
    public enum MissingLicenseDialogResult
    {
        Retry,
        Ignore,
        Cancel
    }
}
