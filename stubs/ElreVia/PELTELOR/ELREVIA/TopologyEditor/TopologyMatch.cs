// Stand-in of the host (IDE core) type TopologyMatch: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>How well a provider or a connection fits.</summary>
    public enum TopologyMatch
    {
        Good,
        Match,
    }
}
