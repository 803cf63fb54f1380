// Stand-in of the host (IDE core) type TopologyPropertyType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>The kind of a property's value.</summary>
    public enum TopologyPropertyType
    {
        String,
        IpAddress,
    }
}
