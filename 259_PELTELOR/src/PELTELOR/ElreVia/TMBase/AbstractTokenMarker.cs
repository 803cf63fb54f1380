/*
 * Base class for token markers that only colour text. Subclasses implement MarkTokens, and every
 * other ITokenMarker member returns a fixed answer that switches editor help off: no indentation,
 * bracket match, IntelliSense, input handling or quick tip.
 */
using System;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.MessageStorage;

namespace PELTELOR.ElreVia.TMBase
{
    internal abstract class AbstractTokenMarker : ITokenMarker
    {
        /// <summary>
        /// Implementations report each token of the line to tokenHandler and must set
        /// bNextLineRequested before returning.
        /// </summary>
        public abstract object MarkTokens(object prevContext, object currentContext,
            ITokenHandler tokenHandler, int nLine, string stLine, System.Drawing.Graphics graphics, out bool bNextLineRequested);
        public string NoWordSep { get { return String.Empty; } }
        public string WordBreakChars { get { return String.Empty; } }
        public int GetIndentForLine(SynEdControl control, int nLine) { return 0; }
        /// <summary>
        /// Both outputs are set to -1, so no matching bracket is ever reported.
        /// </summary>
        public void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
        {
            nBracketOffset = -1;
            nBracketLength = -1;
        }
        public string AutoIndent(SynEdControl control, int nLine) { return null; }
        public bool AfterUserInput(SynEdControl control, char ch) { return false; }
        public bool BeforeUserInput(SynEdControl control, char ch) { return false; }
        /// <summary>
        /// Unlike the other input hooks here, this returns true.
        /// </summary>
        public bool ReplaceIntelliSenseToken(SynEdControl control, Token token) { return true; }
        public bool AfterKeyDown(SynEdControl syned, System.Windows.Forms.KeyEventArgs e) { return false; }
        /// <summary>
        /// Never finds a preselection token: it returns null and sets the line output to 0.
        /// </summary>
        public Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken) { nLineToken = 0; return null; }
        public bool OpenIntellisenseOnUserInput(SynEdControl syned) { return false; }
        public bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition) { return false; }
        public void QueryStartQuickTip(SynEdControl syned, int position) { }
    }
}
