// Stand-in of the host (IDE core) type ISafetyApplicationObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>A safety application.</summary>
    public interface ISafetyApplicationObject
    {
        /// <summary>The application's code checker settings.</summary>
        ISafetyCheckerParams CheckerParams { get; }
    }
}
