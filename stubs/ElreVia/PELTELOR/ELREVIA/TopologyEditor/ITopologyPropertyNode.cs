// Stand-in of the host (IDE core) type ITopologyPropertyNode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A property of a node and where the editor shows it.</summary>
    public interface ITopologyPropertyNode
    {
        TopologyPropertyDisplayLocation DisplayLocation { get; set; }
        ITopologyPropertyItem Item { get; set; }
    }
}
