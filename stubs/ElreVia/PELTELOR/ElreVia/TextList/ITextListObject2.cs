// Stand-in of the host (IDE core) type ITextListObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A text list object, second version: rows inserted. Implemented by part 274.</summary>
    public interface ITextListObject2 : ITextListObject
    {
        /// <summary>Inserts the row (a row of the list's kind, else a copy of its id and texts) at the index.</summary>
        void InsertRow(ITextListRow row, int nIndex);
    }
}
