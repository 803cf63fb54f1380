// Stand-in of the host (IDE core) type ITokenMarker: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The language support of a text editor: splits lines into tokens and reacts to the user's input
    /// (indentation, brackets, completion lists, quick tips).
    /// </summary>
    public interface ITokenMarker
    {
        /// <summary>
        /// Marks the tokens of a line; <paramref name="prevContext"/> is what the previous line returned,
        /// <paramref name="currentContext"/> what this line returned last time.
        /// </summary>
        object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested);

        bool AfterKeyDown(SynEdControl syned, KeyEventArgs e);

        bool AfterUserInput(SynEdControl control, char ch);

        bool BeforeUserInput(SynEdControl control, char ch);

        string AutoIndent(SynEdControl control, int nLine);

        int GetIndentForLine(SynEdControl control, int nLine);

        void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength);

        Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken);

        bool OpenIntellisenseOnUserInput(SynEdControl syned);

        bool ReplaceIntelliSenseToken(SynEdControl control, Token token);

        bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition);

        void QueryStartQuickTip(SynEdControl syned, int position);
    }
}
