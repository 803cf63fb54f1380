// Stand-in of the host (IDE core) type ISFCActionAssociation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>An action associated with a step; its name names the action.</summary>
    public interface ISFCActionAssociation : ISFCElement
    {
        ISFCAttribute Name { get; }
    }
}
