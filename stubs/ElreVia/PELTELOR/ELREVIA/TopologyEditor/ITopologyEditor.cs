// Stand-in of the host (IDE core) type ITopologyEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>An open generic topology editor (layers and providers keep what they show per editor).</summary>
    public interface ITopologyEditor
    {
    }
}
