// Stand-in of the host (IDE core) type TopologyPropertyDisplayLocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>Where the editor shows a property.</summary>
    public enum TopologyPropertyDisplayLocation
    {
        Panel,
    }
}
