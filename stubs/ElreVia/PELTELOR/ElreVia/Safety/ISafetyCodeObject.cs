// Stand-in of the host (IDE core) type ISafetyCodeObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>An object that holds safety code (e.g. a safety application).</summary>
    public interface ISafetyCodeObject
    {
    }
}
