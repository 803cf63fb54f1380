// Stand-in of the host (IDE core) type ITopologyEditorInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>What a topology editor shows: its root node and the origin of its model.</summary>
    public interface ITopologyEditorInfo
    {
        ITopologyNode RootNode { get; set; }
        TopologyOrigin TopologyOrigin { get; set; }
    }
}
