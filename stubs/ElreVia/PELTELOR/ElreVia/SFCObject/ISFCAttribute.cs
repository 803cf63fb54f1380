// Stand-in of the host (IDE core) type ISFCAttribute: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>An attribute of a chart element (its name, an action of a step, ...).</summary>
    public interface ISFCAttribute
    {
        ISFCAttributeValue Value { get; }
    }
}
