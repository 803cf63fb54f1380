// Missing code of part 248 (not shipped with it), written for this build with only the members its callers use.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    /// <summary>
    /// Colours the text of WriteToFile: a reference "{name}" to an argument in style 1, the rest in style 0.
    /// No indenting, brackets, IntelliSense or quick tips.
    /// </summary>
    internal class TokenMarker : ITokenMarker
    {
        public object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested)
        {
            bNextLineRequested = false;
            int nStart = 0;
            while (nStart < stLine.Length)
            {
                int nOpen = stLine.IndexOf('{', nStart);
                int nClose = nOpen < 0 ? -1 : stLine.IndexOf('}', nOpen + 1);
                if (nClose < 0)
                {
                    tokenHandler.HandleToken(0, nStart, stLine.Length - nStart, graphics, null);
                    break;
                }
                if (nOpen > nStart)
                    tokenHandler.HandleToken(0, nStart, nOpen - nStart, graphics, null);
                tokenHandler.HandleToken(1, nOpen, nClose + 1 - nOpen, graphics, null);
                nStart = nClose + 1;
            }
            return null;
        }

        public bool AfterKeyDown(SynEdControl syned, KeyEventArgs e) { return false; }
        public bool AfterUserInput(SynEdControl control, char ch) { return false; }
        public bool BeforeUserInput(SynEdControl control, char ch) { return false; }
        public string AutoIndent(SynEdControl control, int nLine) { return null; }
        public int GetIndentForLine(SynEdControl control, int nLine) { return 0; }

        public void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
        {
            nBracketOffset = -1;
            nBracketLength = -1;
        }

        public Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken) { nLineToken = 0; return null; }
        public bool OpenIntellisenseOnUserInput(SynEdControl syned) { return false; }
        public bool ReplaceIntelliSenseToken(SynEdControl control, Token token) { return false; }
        public bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition) { return false; }
        public void QueryStartQuickTip(SynEdControl syned, int position) { }
    }
}
