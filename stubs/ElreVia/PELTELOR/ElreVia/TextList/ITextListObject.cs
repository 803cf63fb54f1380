// Stand-in of the host (IDE core) type ITextListObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A text list object: rows of an id, a default text and its translations. Implemented by part 274.</summary>
    public interface ITextListObject : IObject
    {
        /// <summary>The number of rows.</summary>
        int Count { get; }

        ITextListRow GetTextListRowAt(int nIndex);

        /// <summary>The languages the list has a translation column for.</summary>
        string[] Languages { get; }
    }
}
