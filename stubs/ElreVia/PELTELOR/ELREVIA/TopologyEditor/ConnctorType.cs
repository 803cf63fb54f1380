// Stand-in of the host (IDE core) type ConnctorType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>The kind of a connector: a data port or an internal link of a station to its module.</summary>
    public enum ConnctorType
    {
        Data,
        Internal,
    }
}
