// Stand-in of the host (IDE core) type ITextListObjectImplementation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>One text list of a text list container, with its name.</summary>
    public interface ITextListObjectImplementation
    {
        string TextListName { get; }

        ITextListObject TextListObject { get; }
    }
}
