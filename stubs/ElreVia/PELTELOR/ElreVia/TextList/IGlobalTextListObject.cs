// Stand-in of the host (IDE core) type IGlobalTextListObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>The project's global text list (the texts of the visualization, keyed by their default text). Implemented by part 274.</summary>
    public interface IGlobalTextListObject : ITextListObject
    {
    }
}
