// Stand-in of the host (IDE core) type ITypeNode: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>A node of a visual element's description: one type of the element's interface and its attributes.</summary>
    public interface ITypeNode
    {
        IAttributeList Attributes { get; }
    }
}
