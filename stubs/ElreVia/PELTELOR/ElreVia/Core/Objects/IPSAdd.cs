// Stand-in of the host (IDE core) type IPSAdd: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A change that added a node: the pasted object when the node came from a paste (null otherwise).</summary>
    public interface IPSAdd : IPSChange
    {
        IPastedObject PastedObject { get; }
    }
}
