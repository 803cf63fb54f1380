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

        /// <summary>The languages (strings) the list has a translation column for, in their order (a copy).</summary>
        System.Collections.ArrayList Languages { get; }

        /// <summary>Adds a translation column (nothing when the list has it already).</summary>
        void AddLanguage(string stLanguage);

        /// <summary>Adds a row with empty id and texts at the end.</summary>
        void AddEmptyRow();

        void RemoveRow(int nIndex);

        /// <summary>Writes the languages and the rows as text (read back by ITextListObject3).</summary>
        void Dump(System.IO.TextWriter writer);
    }
}
