// Stand-in of the host (IDE core) type ITextListObjectChangeNotifier: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>Tells listeners that a text list editor changed a cell of a row. Implemented by part 274.</summary>
    public interface ITextListObjectChangeNotifier
    {
        event TextListRowEventHandler TextListRowChanged;
    }
}
