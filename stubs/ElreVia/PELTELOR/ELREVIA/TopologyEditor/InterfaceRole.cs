// Stand-in of the host (IDE core) type InterfaceRole: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>The role of a connector at its end of a link.</summary>
    public enum InterfaceRole
    {
        Server,
        Client,
    }
}
