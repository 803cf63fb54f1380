// Stand-in of the host (IDE core) type TopologyPropertyViewAccess: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>Whether the user may edit a property.</summary>
    public enum TopologyPropertyViewAccess
    {
        ReadOnly,
        ReadWrite,
    }
}
