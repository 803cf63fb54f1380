// Stand-in of the host (IDE core) type IVisualElem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An element of a visualisation. (Members are added as parts need them.)</summary>
    public interface IVisualElem
    {
        /// <summary>The name of the element's type.</summary>
        string TypeName { get; }

        /// <summary>The description of the element's type, or null when it has none.</summary>
        IDescriptionTree DescriptionTree { get; }
    }
}
