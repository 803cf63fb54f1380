// Stand-in of the host (IDE core) type ITextDocument: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextDocument
{
    /// <summary>
    /// A text held as lines, each with an id that stays while the line exists (positions of messages,
    /// breakpoints and bookmarks refer to line ids).
    /// </summary>
    public interface ITextDocument
    {
        /// <summary>The whole text; setting it replaces all lines.</summary>
        string Text { get; set; }

        int Length { get; }

        int LineCount { get; }

        int FindLineByOffset(int nOffset);

        int GetLineStartOffset(int nLine);

        int GetLineEndOffset(int nLine);

        int GetLineLength(int nLine);

        string GetLineText(int nLine);

        string GetText(int nOffset, int nLength);

        void Insert(int nOffset, string stText);

        void Remove(int nOffset, int nLength);

        long GetLineId(int nLine);

        /// <summary>The line with that id, -1 when there is none.</summary>
        int FindLineById(long nLineId);
    }
}
