// Stand-in of the host (IDE core) type ISafetyCheckerParams: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>The code checker settings of a safety application.</summary>
    public interface ISafetyCheckerParams
    {
        bool WarningsAsErrors { get; }
    }
}
