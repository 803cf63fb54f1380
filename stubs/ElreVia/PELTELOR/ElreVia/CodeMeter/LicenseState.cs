// Stand-in of the host (IDE core) type LicenseState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>State of a licence in a licence container.</summary>
    public enum LicenseState
    {
        Invalid = 0,
        Valid = 1,
        Expired = 2,
    }
}
