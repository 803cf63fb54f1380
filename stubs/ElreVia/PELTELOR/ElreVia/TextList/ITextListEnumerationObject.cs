// Stand-in of the host (IDE core) type ITextListEnumerationObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>An enumeration whose values carry texts of a text list. Implemented by part 274.</summary>
    public interface ITextListEnumerationObject : ITextListObject
    {
    }
}
