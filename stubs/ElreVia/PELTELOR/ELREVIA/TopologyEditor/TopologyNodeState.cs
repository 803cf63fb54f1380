// Stand-in of the host (IDE core) type TopologyNodeState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>The online state of a node.</summary>
    public enum TopologyNodeState
    {
        /// <summary>No state reported yet (the default).</summary>
        Unknown,
        Online,
        Failed,
    }
}
