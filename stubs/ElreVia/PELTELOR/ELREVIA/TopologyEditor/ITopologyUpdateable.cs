// Stand-in of the host (IDE core) type ITopologyUpdateable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A model provider that takes the connections the user draws or deletes in the editor into its configuration.</summary>
    public interface ITopologyUpdateable
    {
        void UpdateConnection(ITopologyConnection connection);
        void DeleteConnection(ITopologyConnection connection);
    }
}
