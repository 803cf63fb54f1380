// Stand-in of the host (IDE core) type ITextListRow: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>One row (an entry with its id and translations) of a text list object.</summary>
    public interface ITextListRow
    {
    }
}
