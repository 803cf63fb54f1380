// Stand-in of the host (IDE core) type ISFCAttributeValue: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>The value of an attribute of a chart element.</summary>
    public interface ISFCAttributeValue
    {
        /// <summary>The text of the value (e.g. the name of a step or of an action).</summary>
        string Value { get; }
    }
}
