// Stand-in of the host (IDE core) type TopologyConnectionState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>The online state of a connection.</summary>
    public enum TopologyConnectionState
    {
        /// <summary>No state reported yet (the default).</summary>
        Unknown,
        Connected,
        Disconnected,
    }
}
