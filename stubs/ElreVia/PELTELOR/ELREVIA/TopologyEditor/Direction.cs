// Stand-in of the host (IDE core) type Direction: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>The direction of a connector.</summary>
    public enum Direction
    {
        In,
        Inout,
    }
}
