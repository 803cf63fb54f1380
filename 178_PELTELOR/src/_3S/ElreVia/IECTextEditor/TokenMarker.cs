/*
 * Adds language-aware editing to a structured-text editor built on a SynEd control: auto-indent
 * and closing-keyword insertion, matching-bracket search, per-character whitespace tokens,
 * IntelliSense lists, call quick tips and a Ctrl+Return expansion of shorthand declaration lines.
 * Most algorithms walk the control's tokens with GetNextToken, read each token's text through its
 * line start plus offset, and classify it with BracketNode.Get while counting a nesting level. A
 * keyword list built once in the static constructor is appended to completion results when no
 * instance path precedes the caret. Per instance the marker keeps its owning editor, an optional
 * callback that BeforeUserInput consults before anything else, and a declaration-part predictor
 * factory that FindIntellisenseItems tries first in declaration editors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    #region class TokenMarker

    /// <summary>
    /// The static fields are filled once by the static constructor before any instance exists and
    /// are shared by all editors, while the instance fields tie one marker to exactly one editor.
    /// </summary>
    internal class TokenMarker : AbstractTokenMarker
    {
        /// <summary>
        /// Assigned once by the constructor and never null afterwards; it supplies the AutoIndent,
        /// IndentSize and IntelliSense settings and produces completion items and quick-tip data.
        /// </summary>
        AbstractIECTextEditorBase _textEditor;

        // optional callback function before performing user input
        UserInputCallback _userInputCallback;

        /// <summary>
        /// Shared fold handler whose fold level for a line is the base indent that both
        /// GetIndentForLine and AutoIndent start from.
        /// </summary>
        static IFoldHandler s_indentFoldHandler;

        /// <summary>
        /// May hold null; FindIntellisenseItems checks it before use and then skips the
        /// declaration-part prediction entirely.
        /// </summary>
        IInputAssistantItemPredictorFactory _declPartPredictorFactory = APEnvironment.TryCreateDeclarationPartItemPredictorFactory();

        #region static constructor
        /// <summary>
        /// Builds s_insiKeywords once for all instances: ST keywords, declaration keywords, data
        /// types, conversion operators, the operators spelled only with letters, then TRUE and
        /// FALSE, each with the same keyword icon and an empty description.
        /// </summary>
        static TokenMarker()
        {
            s_indentFoldHandler = new IndentFoldHandler();
            s_insiKeywords = null;
            // load insi keywords
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
            Operator[] textKeywords = scanner.GetKeywords(IECLanguage.ST);
            Operator[] pouKeywords = scanner.GetKeywords(IECLanguage.Declarations);
            Operator[] iecOps = scanner.GetOperators(IECLanguage.Declarations);
            Operator[] iecDataTypes = scanner.GetDataTypes();
            string[] iecConversionOps = scanner.GetConversionOperators();
            // The capacity counts every source array plus two for TRUE and FALSE; it is only an
            // upper bound, since operators with non-letter characters are dropped below.
            ArrayList insiKeywordsTemp = new ArrayList(textKeywords.Length + pouKeywords.Length + iecOps.Length + iecDataTypes.Length + iecConversionOps.Length + 2);
            Icon keywordIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(TokenMarker), "PELTELOR.ElreVia.IECTextEditor.Resources.KeywordSmall.ico");
            for (int i = 0; i < textKeywords.Length; i++)
                insiKeywordsTemp.Add(new IntelliSenseItem(keywordIcon, scanner.GetOperatorText(textKeywords[i]), ""));
            for (int i = 0; i < pouKeywords.Length; i++)
                insiKeywordsTemp.Add(new IntelliSenseItem(keywordIcon, scanner.GetOperatorText(pouKeywords[i]), ""));
            for (int i = 0; i < iecDataTypes.Length; i++)
                insiKeywordsTemp.Add(new IntelliSenseItem(keywordIcon, scanner.GetOperatorText(iecDataTypes[i]), ""));
            for (int i = 0; i < iecConversionOps.Length; i++)
                insiKeywordsTemp.Add(new IntelliSenseItem(keywordIcon, iecConversionOps[i], ""));
            // Only operator texts made entirely of letters become items; a symbolic text such as
            // ':=' fails at its first character and is skipped, while an empty text would pass
            // because the inner loop never runs.
            for (int i = 0; i < iecOps.Length; i++)
            {
                bool bText = true;
                string stText = scanner.GetOperatorText(iecOps[i]);
                for (int k = 0; k < stText.Length; k++)
                {
                    if (!Char.IsLetter(stText[k]))
                    {
                        bText = false;
                        break;
                    }
                }
                if (bText)
                    insiKeywordsTemp.Add(new IntelliSenseItem(keywordIcon, stText, ""));
            }
            insiKeywordsTemp.Add(new IntelliSenseItem(keywordIcon, "TRUE", ""));
            insiKeywordsTemp.Add(new IntelliSenseItem(keywordIcon, "FALSE", ""));
            // The untyped ArrayList is copied into a typed array, which is what
            // FindIntellisenseItems later appends after the editor's own items.
            s_insiKeywords = new IntelliSenseItem[insiKeywordsTemp.Count];
            insiKeywordsTemp.CopyTo(s_insiKeywords);
        }
        #endregion

        #region construction
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="textEditor"></param>
        public TokenMarker(AbstractIECTextEditorBase textEditor)
        {
            // A null editor is rejected here so every later member can dereference _textEditor
            // without a check.
            if (textEditor == null)
                throw new ArgumentNullException("textEditor");

            _textEditor = textEditor;
        }
        #endregion

        #region determine indent
        /// <summary>
        /// Retrieves the IEC indent value for the specified line.
        /// </summary>
        /// <param name="control">SynEdControl.</param>
        /// <param name="nLine">Line number.</param>
        /// <returns>Indent.</returns>
        public override int GetIndentForLine(SynEdControl control, int nLine)
        {
            // Returns the indent in columns for line nLine: mode None gives 0, Block copies the
            // previous line's fold level, and the smart modes add one IndentSize when the previous
            // line ends inside a block it opened itself.
            if (control == null)
                throw new ArgumentNullException("control");

            // determine settings
            switch (_textEditor.AutoIndent)
            {
                // With auto-indent off the line always starts at column 0.
                case PELTELOR.ElreVia.IECTextEditor.AutoIndent.None:
                    return 0;
                case PELTELOR.ElreVia.IECTextEditor.AutoIndent.Block:
                    return nLine <= 0 ? 0 : s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine - 1);
            }

            // From here on the smart modes apply; the first line again has nothing to inherit
            // from.
            if (nLine <= 0)
                return 0;

            // get BracketNode of last token
            int nLastLine = nLine - 1;
            // The search starts at the last character of the previous line; Max keeps the offset
            // at 0 when that line is empty.
            int nLastLineOffset = Math.Max(0, control.Buffer.GetLineLength(nLastLine) - 1);
            Token tokenLast = control.GetToken(nLastLine, nLastLineOffset);

            // iterate backwards
            int nLevel = 0;
            // Walks the previous line's tokens from right to left: a block node with forward nodes
            // counts as an opener and raises nLevel, one with only backward nodes lowers it, and
            // the first opener that lifts nLevel above zero ends the walk. A line 'opener ...
            // closer' leaves nLevel at 0, a line ending in a lone opener leaves 1. A node with
            // both kinds of nodes counts as an opener, because ForwardNodes is tested first.
            while (tokenLast != null)
            {
                int nOffset = control.Buffer.GetLineStartOffset(nLastLine) + tokenLast.Offset;
                string stToken = control.Buffer.GetText(nOffset, tokenLast.Length);
                BracketNode bracketNode = BracketNode.Get(tokenLast.Id, stToken);
                if (bracketNode != null && bracketNode.IsBlock)
                {
                    if (bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0)
                    {
                        if (++nLevel > 0)
                            break;
                    }
                    else if (bracketNode.BackwardNodes != null && bracketNode.BackwardNodes.Length > 0)
                        --nLevel;
                }
                // GetNextToken decrements nLastLine when it steps into an earlier line, so this
                // check stops the walk at the start of the previous line.
                tokenLast = GetNextToken(control, tokenLast, ref nLastLine, false);
                if (nLastLine != nLine - 1)
                    break;
            }

            // The fold level of the line above is the base; an unresolved opener adds one
            // IndentSize, so fold level 4 with IndentSize 4 gives 8.
            int nIndent = s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine - 1);
            if (nLevel > 0)
                nIndent += _textEditor.IndentSize;
            return nIndent;
        }
        #endregion determine indent

        #region FindMatchingBracket
        /// <summary>
        /// Highlight matching brackets.
        /// </summary>
        /// <param name="control">SynEdControl.</param>
        /// <param name="nLine">Absolute line number of hit test.</param>
        /// <param name="nLineOffset">IEC token on nLineOffset.</param>
        /// <param name="bCancelIfTooSlow">Cancel if too slow.</param>
        /// <param name="nBracketOffset">Retrieves the offset (in the editor control) of the matching bracket.</param>
        /// <param name="nBracketLength">Retrieves the length of the matching bracket.</param>
        public override void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
        {
            // Finds the partner of the bracket token under (nLine, nLineOffset): a block opener
            // searches forward, any other node with backward nodes searches backward. Results are
            // buffer offset and token length, or -1 and -1 when there is no token or node, no
            // partner, or the time limit runs out.
            if (control == null)
                throw new ArgumentNullException("control");

            // These defaults are what every early return reports.
            nBracketOffset = -1;
            nBracketLength = -1;

            // get bracket node
            Token token = control.GetToken(nLine, nLineOffset);
            if (token == null)
                return;
            int nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
            string stToken = control.Buffer.GetText(nOffset, token.Length);
            BracketNode bracketNode = BracketNode.Get(token.Id, stToken);
            if (bracketNode == null)
                return;

            // Only block openers search forward; a node with backward nodes goes to the backward
            // branch below whether it is a block or not.
            if (bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0 && bracketNode.IsBlock)
            {
                int nLevel = 0;
                // Start time for the optional time limit of the forward walk.
                DateTime dtStart = DateTime.Now;
                long lStartTicks = dtStart.Ticks;
                // forward search
                for (token = GetNextToken(control, token, ref nLine, true); token != null; token = GetNextToken(control, token, ref nLine, true))
                {
                    if (bCancelIfTooSlow)
                    {
                        DateTime dtCurrent = DateTime.Now;
                        // DateTime ticks are 100 ns, so 250000 ticks are 25 ms; past that the
                        // search stops and leaves the -1 results.
                        if (dtCurrent.Ticks - lStartTicks > 250000)
                            // cancelled
                            return;
                    }
                    nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
                    stToken = control.Buffer.GetText(nOffset, token.Length);
                    BracketNode candidate = BracketNode.Get(token.Id, stToken);
                    if (candidate != null)
                    {
                        // At level 0 the first token whose node is listed among the start node's
                        // forward nodes is the match, so any listed partner ends the search, not
                        // only the last one of the chain.
                        if (nLevel == 0 && Array.IndexOf(bracketNode.ForwardNodes, candidate) >= 0)
                        {
                            nBracketOffset = nOffset;
                            nBracketLength = token.Length;
                            return;
                        }
                        // A nested opener (block node without backward nodes) drives nLevel below
                        // zero and its closer (block node without forward nodes) brings it back,
                        // so only a partner met at level 0 belongs to the start token. The match
                        // test runs before this count, so the partner itself never changes the
                        // level.
                        if (candidate.IsBlock && (candidate.ForwardNodes == null || candidate.ForwardNodes.Length == 0))
                            ++nLevel;
                        else if (candidate.IsBlock && (candidate.BackwardNodes == null || candidate.BackwardNodes.Length == 0))
                            --nLevel;
                    }
                }
            }
            else if (bracketNode.BackwardNodes != null && bracketNode.BackwardNodes.Length > 0)
            {
                // Backward walk from a closing or middle node towards the start of its construct.
                int nLevel = 0;
                DateTime dtStart = DateTime.Now;
                long lStartTicks = dtStart.Ticks;
                // backward search
                for (token = GetNextToken(control, token, ref nLine, false); token != null; token = GetNextToken(control, token, ref nLine, false))
                {
                    if (bCancelIfTooSlow)
                    {
                        DateTime dtCurrent = DateTime.Now;
                        // Same 25 ms limit as the forward walk.
                        if (dtCurrent.Ticks - lStartTicks > 250000)
                            // cancelled
                            return;
                    }
                    nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
                    stToken = control.Buffer.GetText(nOffset, token.Length);
                    BracketNode candidate = BracketNode.Get(token.Id, stToken);
                    if (candidate != null)
                    {
                        // A listed partner at level 0 is accepted only when it has no backward
                        // nodes itself, so middle nodes of the chain are passed over and the walk
                        // continues to the node that begins the construct.
                        if (nLevel == 0 && Array.IndexOf(bracketNode.BackwardNodes, candidate) >= 0)
                        {
                            if (candidate.BackwardNodes == null || candidate.BackwardNodes.Length == 0) // important: if, else-if not allowed
                            {
                                nBracketOffset = nOffset;
                                nBracketLength = token.Length;
                                return;
                            }
                        }
                        // Mirror of the forward count: walking backward an enclosed closer raises
                        // nLevel and its opener lowers it again. Both tests also require the start
                        // node to be a block, so non-block pairs such as parentheses ignore
                        // nesting.
                        if (candidate.IsBlock && bracketNode.IsBlock && (candidate.ForwardNodes == null || candidate.ForwardNodes.Length == 0))
                            ++nLevel;
                        else if (candidate.IsBlock && bracketNode.IsBlock && (candidate.BackwardNodes == null || candidate.BackwardNodes.Length == 0))
                            --nLevel;
                    }
                }
            }
        }
        #endregion

        #region AutoIndent
        /// <summary>
        /// Creates an IEC indentation string for the specified line.
        /// </summary>
        /// <param name="control">SynEdControl.</param>
        /// <param name="nLine">Line number.</param>
        /// <returns>Indent string.</returns>
        public override string AutoIndent(SynEdControl control, int nLine)
        {
            // Returns text to insert after the finished line nLine: null when auto-indent is off
            // or nLine is negative, an empty string when nothing is to be added, and in
            // SmartWithCodeCompletion mode the closing keyword of the line's unresolved block,
            // prefixed with the line's indent.
            if (control == null)
                throw new ArgumentNullException("control");

            if (_textEditor.AutoIndent == PELTELOR.ElreVia.IECTextEditor.AutoIndent.None)
                return null;

            // get BracketNode of last token
            if (nLine < 0)
                return null;
            // The backward walk begins at the last token of the finished line itself.
            int nLastLine = nLine;
            int nLastLineOffset = Math.Max(0, control.Buffer.GetLineLength(nLastLine) - 1);
            Token tokenLast = control.GetToken(nLastLine, nLastLineOffset);

            // iterate backwards for unresolved block start
            int nLevel = 0;
            BracketNode blockStartLast = null;
            // Same right-to-left count as GetIndentForLine, but the opener that leaves the block
            // unresolved is remembered for the special cases and the closer lookup.
            while (tokenLast != null)
            {
                int nOffset = control.Buffer.GetLineStartOffset(nLastLine) + tokenLast.Offset;
                string stToken = control.Buffer.GetText(nOffset, tokenLast.Length);
                BracketNode bracketNode = BracketNode.Get(tokenLast.Id, stToken);
                if (bracketNode != null && bracketNode.IsBlock)
                {
                    if (bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0)
                    {
                        if (++nLevel > 0)
                        {
                            blockStartLast = bracketNode;
                            break;
                        }
                    }
                    else if (bracketNode.BackwardNodes != null && bracketNode.BackwardNodes.Length > 0)
                        --nLevel;
                }
                tokenLast = GetNextToken(control, tokenLast, ref nLastLine, false);
                // The walk must not leave the finished line.
                if (nLastLine != nLine)
                    break;
            }
            // No unresolved opener on this line means there is nothing to close.
            if (blockStartLast == null)
                return string.Empty;

            // #53906: special case: ELSE in CASE blocks
            if (string.Equals(blockStartLast.Text, "ELSE", StringComparison.OrdinalIgnoreCase))
            {
                // For an ELSE opener the walk runs back through all earlier tokens, END_CASE
                // raising and CASE lowering a counter; a CASE met at counter 0 encloses the ELSE,
                // and then nothing is inserted.
                nLastLine = nLine; // position end
                nLastLineOffset = Math.Max(0, control.Buffer.GetLineLength(nLastLine) - 1);
                tokenLast = control.GetToken(nLastLine, nLastLineOffset);
                // One step back before the loop, so the line's last token, the ELSE itself, is not
                // part of the count.
                tokenLast = GetNextToken(control, tokenLast, ref nLastLine, false);
                nLevel = 0;
                while (tokenLast != null)
                {
                    int nOffset = control.Buffer.GetLineStartOffset(nLastLine) + tokenLast.Offset;
                    string stToken = control.Buffer.GetText(nOffset, tokenLast.Length);
                    if (string.Equals(stToken, "CASE", StringComparison.OrdinalIgnoreCase))
                    {
                        if (nLevel == 0)
                            return string.Empty;
                        --nLevel;
                    }
                    else if (string.Equals(stToken, "END_CASE", StringComparison.OrdinalIgnoreCase))
                    {
                        ++nLevel;
                    }
                    tokenLast = GetNextToken(control, tokenLast, ref nLastLine, false);
                }
            }

            // #53906: special case: ELSIF in IF blocks
            if (string.Equals(blockStartLast.Text, "ELSIF", StringComparison.OrdinalIgnoreCase))
            {
                // For ELSIF the same backward count is done with END_IF and IF; an unbalanced IF
                // before it means no closing text is inserted.
                nLastLine = nLine; // position end
                nLastLineOffset = Math.Max(0, control.Buffer.GetLineLength(nLastLine) - 1);
                tokenLast = control.GetToken(nLastLine, nLastLineOffset);
                tokenLast = GetNextToken(control, tokenLast, ref nLastLine, false);
                nLevel = 0;
                while (tokenLast != null)
                {
                    int nOffset = control.Buffer.GetLineStartOffset(nLastLine) + tokenLast.Offset;
                    string stToken = control.Buffer.GetText(nOffset, tokenLast.Length);
                    if (string.Equals(stToken, "IF", StringComparison.OrdinalIgnoreCase))
                    {
                        if (nLevel == 0)
                            return string.Empty;
                        --nLevel;
                    }
                    else if (string.Equals(stToken, "END_IF", StringComparison.OrdinalIgnoreCase))
                    {
                        ++nLevel;
                    }
                    tokenLast = GetNextToken(control, tokenLast, ref nLastLine, false);
                }
            }

            // #62470: special case: TYPE block => no indent for STRUCT, union, (
            if (string.Equals(blockStartLast.Text, "TYPE", StringComparison.OrdinalIgnoreCase))
            {
                // For a TYPE opener the scan runs forward from the line's last token to the end of
                // the buffer, and any STRUCT, UNION or '(' token found there suppresses the
                // insertion, compared case-insensitively.
                nLastLine = nLine; // position end
                nLastLineOffset = Math.Max(0, control.Buffer.GetLineLength(nLastLine) - 1);
                tokenLast = control.GetToken(nLastLine, nLastLineOffset);
                tokenLast = GetNextToken(control, tokenLast, ref nLastLine, true);
                while (tokenLast != null)
                {
                    int nOffset = control.Buffer.GetLineStartOffset(nLastLine) + tokenLast.Offset;
                    string stLineText = control.Buffer.GetText(nOffset, tokenLast.Length);
                    if (string.Equals(stLineText, "STRUCT", StringComparison.OrdinalIgnoreCase) || string.Equals(stLineText, "(", StringComparison.OrdinalIgnoreCase) || string.Equals(stLineText, "UNION", StringComparison.OrdinalIgnoreCase))
                        return string.Empty;
                    tokenLast = GetNextToken(control, tokenLast, ref nLastLine, true);
                }
            }

            // determine ending bracket node
            BracketNode result = null;
            // The closer to insert is the first forward node of the opener that has no forward
            // nodes of its own, i.e. the one that ends the chain.
            if (blockStartLast.ForwardNodes != null)
                foreach (BracketNode bracketNode in blockStartLast.ForwardNodes)
                    if (bracketNode.ForwardNodes == null || bracketNode.ForwardNodes.Length == 0)
                    {
                        result = bracketNode;
                        break;
                    }
            // An opener whose chain has no final node gets nothing.
            if (result == null)
                return string.Empty;

            // determine indent and insert string
            Token token = null;
            // From here nLine is the line after the finished one, while nIndent is taken from the
            // finished line's fold level.
            ++nLine;
            if (nLine < control.Buffer.LineCount)
                token = control.GetToken(nLine, 0);
            int nIndent = s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine - 1);
            // Checks whether the block is already closed further down: lines with a deeper fold
            // level are stepped over, a shallower line ends the scan, and at equal depth a token
            // listed among the opener's forward nodes means a partner exists, so nothing is
            // inserted; another opener at that depth also ends the scan.
            while (token != null)
            {
                int nIndentToken = s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine);
                if (nIndentToken < nIndent)
                    break;
                if (nIndentToken > nIndent)
                    token = GetNextToken(control, token, ref nLine, true);
                else
                {
                    int nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
                    string stToken = control.Buffer.GetText(nOffset, token.Length);
                    BracketNode bracketNode = BracketNode.Get(token.Id, stToken);
                    if (Array.IndexOf(blockStartLast.ForwardNodes, bracketNode) >= 0)
                        return string.Empty;
                    if (bracketNode != null && bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0)
                        break;
                    token = GetNextToken(control, token, ref nLine, true);
                }
            }

            // Only this mode returns text. The indent is built as nIndent spaces and passed
            // through TextUtilities.SpacesToTabs with IndentSize before the closing keyword is
            // appended.
            if (_textEditor.AutoIndent == PELTELOR.ElreVia.IECTextEditor.AutoIndent.SmartWithCodeCompletion)
            {
                string stIndent = new string(' ', nIndent);
                stIndent = TextUtilities.SpacesToTabs(stIndent, _textEditor.IndentSize);
                string stOut = result.Text;
                return stIndent + stOut;
            }
            // The other smart modes change the indent only and never insert a closer.
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Filled once by the static constructor and only read afterwards, by
        /// FindIntellisenseItems.
        /// </summary>
        private static IntelliSenseItem[] s_insiKeywords;

        /// <summary>
        /// get next token in syned
        /// </summary>
        /// <param name="syned">the SynEd control</param>
        /// <param name="token">the current token</param>
        /// <param name="nLine">nLine which contains token</param>
        /// <param name="bForward">search forward?</param>
        internal Token GetNextToken(SynEdControl syned, Token token, ref int nLine, bool bForward)
        {
            // Steps one token forward or backward, crossing into other lines and skipping lines
            // without tokens. nLine always ends on the returned token's line; when null is
            // returned it stands at LineCount going forward or at -1 going backward.
            Debug.Assert(syned != null);
            Debug.Assert(token != null);

            // forward?
            if (bForward)
            {
                // try to return next token of same line
                if (token.Next != null)
                    return token.Next;
                // A following line's first token is fetched at offset 0.
                while (++nLine < syned.Buffer.LineCount)
                {
                    Token newToken = syned.GetToken(nLine, 0);
                    if (newToken != null)
                        return newToken;
                }
                return null;		// no space left
            }
            else
            {
                // try to return previous token of same line
                if (token.Prev != null)
                    return token.Prev;
                while (--nLine >= 0)
                {
                    // An earlier line's last token is fetched at its last character; Max keeps
                    // empty lines at offset 0, where no token is found and the loop moves on.
                    int nTempLineOffset = Math.Max(0, syned.Buffer.GetLineLength(nLine) - 1);
                    Token newToken = syned.GetToken(nLine, nTempLineOffset);
                    if (newToken != null)
                        return newToken;
                }
                return null;		// no space left
            }
        }

        #region IECCheckTokenHandler.HandleToken
        /// <summary>
        /// Checks are tokens are consistent.
        /// </summary>
        /// <param name="tokenHandler">Interface to handle tokens.</param>
        /// <param name="nId">Token id.</param>
        /// <param name="nLine">Line number.</param>
        /// <param name="stLine">Text of line.</param>
        /// <param name="nLineOffset">Token offset in line.</param>
        /// <param name="nLength">Token length.</param>
        /// <param name="graphics">Retrieves the graphics interface to draw the text.</param>
        protected override void HandleToken(ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics)
        {
            // handle whitespaces
            if (stLine.IndexOf(' ', nLineOffset, nLength) >= 0 || stLine.IndexOf('\t', nLineOffset, nLength) >= 0)
            {
                // A token containing a blank or tab is reported one character at a time, so each
                // space gets WHITESPACE, each tab TAB and every other character keeps nId; these
                // single characters never get a watch box.
                for (int i = nLineOffset; i < nLineOffset + nLength; i++)
                {
                    char c = stLine[i];
                    switch (c)
                    {
                        case ' ':
                            tokenHandler.HandleToken(Token.WHITESPACE, i, 1, graphics, null);
                            break;
                        case '\t':
                            tokenHandler.HandleToken(Token.TAB, i, 1, graphics, null);
                            break;
                        default:
                            tokenHandler.HandleToken(nId, i, 1, graphics, null);
                            break;
                    }
                }
            }
            else
            {
                // attach inline monitoring watch box
                if (nLength > 0)
                {
                    // Only whole tokens without whitespace can carry an inline monitoring watch
                    // box, looked up by document, line, offset and length; it stays null when
                    // monitoring or the document is unavailable. Zero-length tokens are not
                    // reported at all.
                    InlineMonitoring l_monitoring = _textEditor.InlineMonitoring;
                    ITextDocument l_document = _textEditor.GetTextDocument(false);
                    WatchBox l_watchBox = l_monitoring != null && l_document != null ? l_monitoring.GetWatchBox(l_document, nLine, nLineOffset, nLength) : null;
                    tokenHandler.HandleToken(nId, nLineOffset, nLength, graphics, l_watchBox);
                }
            }
        }

        #endregion

        public override bool BeforeUserInput(SynEdControl syned, char ch)
        {
            // The callback sees every typed character first; returning true reports the input as
            // handled and skips the list handling below.
            if (_userInputCallback != null && _userInputCallback(ch))
                return true;

            // '#' closes the list with true, any other character that cannot be part of an
            // identifier closes it with false, and letters, digits and '_' leave it open.
            if (ch == '#')
            {
                syned.CloseIntelliSense(true);
            }
            else if (!Char.IsLetterOrDigit(ch) && ch != '_')
                syned.CloseIntelliSense(false);

            return false;
        }

        /// <summary>
        /// Set the local user input callback routine.
        /// </summary>
        /// <param name="callback">Callback routine.</param>
        public void SetUserInputCallback(UserInputCallback callback)
        {
            // Replaces any earlier callback; null switches it off.
            _userInputCallback = callback;
        }

        public override bool OpenIntellisenseOnUserInput(SynEdControl syned)
        {
            // No list is offered while the editor implements IHasOnlineMode and its OnlineState
            // carries an instance path.
            if (_textEditor is IHasOnlineMode && ((_textEditor as IHasOnlineMode).OnlineState.InstancePath != null))
                return false;

            // Only acts when no list is shown already.
            if (syned.IntelliSense == null)
            {
                int nPosition = syned.CaretPosition;
                int nIntellisensePosition;
                // The identifier before the caret becomes the pre-selection, and
                // nIntellisensePosition moves to that word's start so a chosen item replaces the
                // whole word.
                string oldselectionString = FindPreSelection(syned, syned.CaretPosition, out nIntellisensePosition);
                IntelliSenseItem[] items = FindIntellisenseItems(syned, syned.CaretPosition);
                if (items == null || items.Length <= 0)
                    return false;
                // Counts items whose MainText starts with the pre-selection, case-insensitively,
                // stopping at two. With the word 'TR' and items TRUE and TRUNC the count is 2 and
                // the list stays open; with only TRUE it is 1.
                int iExactMatch = 0;
                if (oldselectionString.Length > 0)
                    for (int i = 0; i < items.Length; i++)
                        if (String.Compare(items[i].MainText, 0, oldselectionString, 0, oldselectionString.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            iExactMatch++;
                            if (iExactMatch > 1)
                                break;
                        }
                syned.OpenIntelliSense(nIntellisensePosition, items);
                //restore old selection
                if (syned.IntelliSense != null && oldselectionString != string.Empty)
                    syned.IntelliSense.SetSelection(oldselectionString, false);
                //close intellisense if only one complete match is found
                if (iExactMatch == 1)
                {
                    // A single prefix match closes the list right after it opened; an exception
                    // thrown while closing is swallowed and reported as false.
                    try
                    {
                        syned.CloseIntelliSense(false);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override bool AfterUserInput(SynEdControl syned, char ch)
        {
            // With IntelliSense switched off no character triggers lists or quick tips.
            if (!_textEditor.EnableIntelliSense)
                return false;

            // display quick tip
            if (ch == '(' || ch == ',')
            {
                // '(' or ',' shows the quick tip of the enclosing call when one is found; the
                // character counts as handled either way.
                QuickTipData quickTipData;
                int quickTipPosition;
                if (GetQuickTipForPosition(syned, syned.CaretPosition, out quickTipData, out quickTipPosition))
                    syned.DisplayQuickTip(quickTipData, quickTipPosition);
                return true;
            }

            // display intellisense
            if (ch == '.')
            {
                // '.' opens a member list at the caret; unlike the typing path below it opens even
                // for an empty array, only null stops it.
                string oldselectionString = FindPreSelection(syned, syned.CaretPosition);
                IntelliSenseItem[] items = FindIntellisenseItems(syned, syned.CaretPosition);
                if (items == null)
                    return false;
                syned.OpenIntelliSense(syned.CaretPosition, items);
                //restore old selection
                if (syned.IntelliSense != null && oldselectionString != string.Empty)
                    syned.IntelliSense.SetSelection(oldselectionString, false);
            }
            else if (syned.IntelliSense != null && syned.IntelliSensePosition >= 0) // close if the token deviates
            {
                // While a list is open, the text typed since its start position is checked, and
                // any character other than letters, digits and '_' closes the list.
                Selection selection = new RangeSelection(syned.IntelliSensePosition, syned.CaretPosition);
                string stSelectedText = syned.GetSelectedText(selection);
                foreach (char c in stSelectedText)
                    if (!Char.IsLetterOrDigit(c) && c != '_')
                    {
                        syned.CloseIntelliSense(true);
                        //to avoid a complete message chain from close
                        return false;
                    }
                // Otherwise the selection in the open list follows the word typed so far, read
                // from the list's start position.
                Token token = syned.GetToken(syned.IntelliSensePosition);
                if (token != null)
                {
                    string selectionString = FindPreSelection(syned, syned.IntelliSensePosition);
                    syned.IntelliSense.SetSelection(selectionString, false);
                }
            }
            else
            {
                // Without an open list, the pre-selection is read one position back, at the
                // character just typed.
                string selectionString = FindPreSelection(syned, syned.CaretPosition - 1);
                if (syned.IntelliSense == null)
                {
                    // A letter or '_' may open a list, a digit only when it continues an existing
                    // word, and only with EnableCoolIntelliSense set; the list starts at the typed
                    // character, so that character is part of the filtered word.
                    if ((Char.IsLetter(ch) || ch == '_' || (Char.IsDigit(ch) && !String.IsNullOrEmpty(selectionString))) && _textEditor.EnableCoolIntelliSense)
                    {
                        IntelliSenseItem[] items = FindIntellisenseItems(syned, syned.CaretPosition - 1);
                        if (items == null || items.Length == 0)
                            return false;
                        syned.OpenIntelliSense(syned.CaretPosition - 1, items);
                        if (syned.IntelliSense != null && selectionString != string.Empty)
                            syned.IntelliSense.SetSelection(selectionString, false);
                    }
                }
            }
            return false;
        }

        internal static string GetTokenText(SynEdControl syned, int nLine, Token token)
        {
            // The token stores a line-relative offset, so the line start is added to get the
            // buffer offset for GetText.
            int nOffset = syned.Buffer.GetLineStartOffset(nLine) + token.Offset;
            string stToken = syned.Buffer.GetText(nOffset, token.Length);
            return stToken;
        }

        /// <summary>
        /// Get last intellisense token.
        /// </summary>
        /// <param name="syned">SynEdControl.</param>
        ///<param name="nPosition"></param>
        ///<param name="nLineCurrent"></param>
        public override Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineCurrent)
        {
            // The public entry only accepts identifier-like tokens; GetInstancePath uses the
            // private overload with bAnytoken set.
            return FindPreSelectionToken(syned, nPosition, false, out nLineCurrent);
        }

        #region determine token type
        private bool IsIntellisenseToken(SynEdControl syned, Token token, int nLine)
        {
            // Identifiers and keywords always qualify; among operators only __SYSTEM does,
            // compared case-insensitively.
            if (token.Id == AbstractTokenMarker.IDENTIFIER)
                return true;
            if (token.Id == AbstractTokenMarker.KEYWORD)
                return true;
            if (token.Id == AbstractTokenMarker.OPERATOR)
            {
                string tokenText = GetTokenText(syned, nLine, token);
                if (string.Equals(tokenText, "__SYSTEM", StringComparison.InvariantCultureIgnoreCase))
                    return true;
                return false;
            }
            // An ERROR token qualifies only when it consists of letters and '_'; any digit or
            // symbol rejects it.
            if (token.Id == AbstractTokenMarker.ERROR)
            {
                string tokenText = GetTokenText(syned, nLine, token);
                for (int i = 0; i < tokenText.Length; ++i)
                    if (!Char.IsLetter(tokenText[i]) && tokenText[i] != '_')
                        return false;
                return true;
            }
            return false;
        }
        #endregion determine token type

        private Token FindPreSelectionToken(SynEdControl syned, int nPosition, bool bAnytoken, out int nLineCurrent)
        {
            // Takes the token before nPosition, or the one at nPosition when nothing precedes it
            // or when the caret is at the start of an identifier-like token that follows a
            // non-identifier token. With the caret at the 'b' of 'a+b', the token before is '+',
            // which does not qualify, so 'b' is taken.
            Token tokenCurrent = syned.GetToken(nPosition);
            Token tokenBefore = nPosition == 0 ? null : syned.GetToken(nPosition - 1);
            nLineCurrent = syned.Buffer.FindLineByOffset(nPosition);
            // if start of line, m_tokenCurrent becomes line start token
            if (tokenBefore == null || (tokenCurrent != null && IsIntellisenseToken(syned, tokenCurrent, nLineCurrent) && !IsIntellisenseToken(syned, tokenBefore, nLineCurrent)))
                tokenBefore = tokenCurrent;
            // With bAnytoken any token found is returned; otherwise only an identifier-like one,
            // else null.
            if (tokenBefore != null)
                if (bAnytoken || IsIntellisenseToken(syned, tokenBefore, nLineCurrent))
                    return tokenBefore;
            return null;
        }

        private string FindPreSelection(SynEdControl syned, int nPosition, out int nIntellisensePosition)
        {
            int nLineCurrent;
            // Returns the word to preselect and the position where a list should start.
            Token preSelectionToken = FindPreSelectionToken(syned, nPosition, out nLineCurrent);

            int nLine = syned.FindScreenLineByOffset(nPosition);
            nIntellisensePosition = nPosition;
            if (preSelectionToken != null && IsIntellisenseToken(syned, preSelectionToken, nLineCurrent))
            {
                // The list start is the token's line-relative offset plus its screen line's start
                // offset, which points at the word's first character.
                nIntellisensePosition = preSelectionToken.Offset + syned.GetScreenLineStartOffset(nLine);
                return GetTokenText(syned, nLineCurrent, preSelectionToken);
            }
            // No word before the position leaves the list start at nPosition and nothing
            // preselected.
            return string.Empty;
        }

        private string FindPreSelection(SynEdControl syned, int nPosition)
        {
            int nLineCurrent;
            // Convenience overload for callers that need only the word, not its start.
            return FindPreSelection(syned, nPosition, out nLineCurrent);
        }

        private bool GetInstancePath(SynEdControl syned, int nPosition, out string instancePath, out bool parameter)
        {
            int nLineCurrent;
            Token tokenCurrent = FindPreSelectionToken(syned, nPosition, true, out nLineCurrent); // at least get a token

            // exclude comments, pragmas and double byte strings from instance path
            if (tokenCurrent != null)
                if (tokenCurrent.Id == AbstractTokenMarker.COMMENT || tokenCurrent.Id == AbstractTokenMarker.PRAGMA || tokenCurrent.Id == AbstractTokenMarker.DOUBLE_BYTE_STRING
                  || tokenCurrent.Id == AbstractTokenMarker.SINGLE_BYTE_STRING || tokenCurrent.Id == Token.NULL || tokenCurrent.Id == AbstractTokenMarker.ERROR
                  || tokenCurrent.Id == AbstractTokenMarker.DOC_COMMENT || tokenCurrent.Id == AbstractTokenMarker.REAL)
                {
                    instancePath = null;
                    parameter = false;
                    return false;
                }

            // incomplete comment
            if (tokenCurrent != null)
                if (tokenCurrent.Id == Token.WHITESPACE && tokenCurrent.Prev != null && tokenCurrent.Prev.Id == AbstractTokenMarker.COMMENT)
                {
                    // A comment that lacks its closing "*)" suppresses completion.
                    string stText = GetTokenText(syned, nLineCurrent, tokenCurrent.Prev);
                    // Only the token directly before the whitespace is inspected for the closing
                    // marker.
                    if (!stText.EndsWith("*)"))
                    {
                        instancePath = null;
                        parameter = false;
                        return false;
                    }
                }

            parameter = false;

            if (tokenCurrent == null)
                instancePath = string.Empty;
            else
            {
                // The word being typed and any blanks before it are skipped, so tokenCurrent lands
                // on what precedes the word, such as '.', '(' or ','.
                if (IsIntellisenseToken(syned, tokenCurrent, nLineCurrent))
                    do
                    {
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                    } while (tokenCurrent != null && (tokenCurrent.Id == Token.WHITESPACE || tokenCurrent.Id == Token.TAB));

                // Inside an argument list this yields the callee's path, as 'foo' for 'foo(a, ',
                // and marks the list as parameters.
                instancePath = GetCalleeInstancePath(syned, tokenCurrent, nLineCurrent);
                if (tokenCurrent != null && !string.IsNullOrEmpty(instancePath))
                    parameter = true;
                else
                {
                    // A preceding '..', as in array bounds, suppresses completion.
                    if (tokenCurrent != null && GetTokenText(syned, nLineCurrent, tokenCurrent) == "..")
                    {
                        instancePath = null;
                        parameter = false;
                        return false;
                    }
                    // Only a '.' or '(' operator leads to a member path; any other predecessor
                    // means global completion with an empty path.
                    if (tokenCurrent == null || tokenCurrent.Id != AbstractTokenMarker.OPERATOR || (GetTokenText(syned, nLineCurrent, tokenCurrent) != "." && GetTokenText(syned, nLineCurrent, tokenCurrent) != "("))
                        instancePath = string.Empty;
                    else
                    {
                        // The path is built from the token before the '.' or '('. For 'fb.sub.'
                        // with the caret at the end the result is 'fb.sub'; when no path results
                        // or nothing precedes, '.' is returned.
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        if (tokenCurrent != null)
                        {
                            int nOffset = syned.Buffer.GetLineStartOffset(nLineCurrent) + tokenCurrent.Offset;
                            instancePath = GetInstancePathAtPosition(syned, nOffset);
                            if (instancePath == string.Empty)
                                instancePath = ".";
                        }
                        else
                            instancePath = ".";
                    }
                }
            }

            return true;
        }

        private IntelliSenseItem[] CollectProviderItems(int nPosition, SynEdControl syned, IEnumerable<IInputAssistantItemProvider> providers)
        {
            // Works only for an IECTextEditor; other editors get null.
            var editor = _textEditor as IECTextEditor;
            if (editor == null)
                return null;

            // Merges all providers' items and keeps the first per Name, so duplicates from several
            // providers appear once. The query is deferred, so providers are asked only at
            // ToArray, after the position check below.
            IEnumerable<IInputAssistantItem> items = providers.SelectMany(provider => provider.GetItems(editor.ProjectHandle, editor.ObjectGuid), (provider, item) => item).GroupBy(i => i.Name).Select(g => g.First());

            string stPreselection;
            bool bParameter;
            // Positions that GetInstancePath rejects get no list from the providers either.
            if (!GetInstancePath(syned, nPosition, out stPreselection, out bParameter))
                return null;

            return editor.BuildIntellisenseItems(items.ToArray());
        }

        private IntelliSenseItem[] FindIntellisenseItems(SynEdControl syned, int nPosition)
        {
            // Any exception while gathering items ends in null, which callers treat as nothing to
            // show.
            try
            {
                var editor = _textEditor as IECTextEditor;
                // Declaration editors first ask the predictor which item providers fit the text
                // before the caret.
                bool hasDeclPartProvider = editor != null && _declPartPredictorFactory != null && editor.IsDeclarationEditor();
                if (hasDeclPartProvider)
                {
                    // The text from buffer start up to nPosition is taken, clamped to 0 and to the
                    // buffer length.
                    const int off = 0;
                    int len = Math.Min(Math.Max(0, nPosition - off), syned.Buffer.Length - off);
                    string text = syned.Buffer.GetText(off, len);
                    // Right after a single '.' member access is left to the instance-path route
                    // below; '..' still goes to the predictor.
                    if (!text.EndsWith(".") || text.EndsWith(".."))
                    {
                        // The identifier being typed at the end is stripped so the predictor sees
                        // only the context before it; 'VAR x : IN' becomes 'VAR x : '.
                        text = System.Text.RegularExpressions.Regex.Replace(text, @"[_a-zA-Z][_a-zA-Z0-9]*$", "");
                        bool anySuggestions;
                        var providers = _declPartPredictorFactory.Predictor.GetExpectedItemProviders(text, out anySuggestions);
                        // Provider items are used only when anySuggestions comes back false;
                        // otherwise the regular route below runs.
                        if (!anySuggestions)
                            return CollectProviderItems(nPosition, syned, providers);
                    }
                }

                string stPreselection;
                bool bParameter;
                if (!GetInstancePath(syned, nPosition, out stPreselection, out bParameter))
                    return null;

                bool bPossibleToCompleteObject;
                // The editor resolves items for the path; bPossibleToCompleteObject decides
                // whether keywords may be mixed in.
                IntelliSenseItem[] list = _textEditor.GetIntelliSenseItems(stPreselection, bParameter, out bPossibleToCompleteObject);

                int nLengthList = 0;
                // With a non-empty path, a null or empty list means nothing to offer, so no list
                // opens.
                if (stPreselection != string.Empty)
                    if (list == null || list.Length == 0)
                        return null;
                if (list == null)
                    nLengthList = 0;
                else
                    nLengthList = list.Length;
                // Keywords are added only for global completion with an empty path and
                // bPossibleToCompleteObject set; 10 editor items then give an array of 10 plus
                // s_insiKeywords.Length.
                int nLength = nLengthList;
                if (stPreselection == string.Empty)
                    if (bPossibleToCompleteObject)
                        nLength += s_insiKeywords.Length;
                IntelliSenseItem[] result = new IntelliSenseItem[nLength];
                int i;
                for (i = 0; i < nLengthList; i++)
                    list.CopyTo(result, 0);

                // Keywords follow the editor's items, starting at index nLengthList.
                if (stPreselection == string.Empty)
                    if (bPossibleToCompleteObject)
                        s_insiKeywords.CopyTo(result, nLengthList);

                return result;
            }
            catch
            {
                return null;
            }
        }

        private string GetCalleeInstancePath(SynEdControl syned, Token tokenCurrent, int nLineCurrent)
        {
            // Finds the call whose argument list contains the position. Blanks are skipped first;
            // a '(' is taken as the call's own bracket, while from a ',' the walk goes back
            // counting ')' up and '(' down until an unmatched '('. In 'f(g(1), ' the ',' passes
            // g's pair and stops at f's '(', giving 'f'.
            while (tokenCurrent != null && (tokenCurrent.Id == Token.WHITESPACE || tokenCurrent.Id == Token.TAB))
                tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
            if (tokenCurrent != null && tokenCurrent.Id == AbstractTokenMarker.OPERATOR)
            {
                string tokenText = GetTokenText(syned, nLineCurrent, tokenCurrent);
                if (tokenText == "," || tokenText == "(")
                {
                    // #45323
                    bool bFound = tokenText == "(";
                    int brace = 0;

                    while (!bFound)
                    {
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        if (tokenCurrent == null)
                            break;
                        tokenText = GetTokenText(syned, nLineCurrent, tokenCurrent);
                        if (tokenText == "(")
                        {
                            brace--;
                            if (brace < 0)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (tokenText == ")")
                            brace++;
                    }
                    if (bFound)
                    {
                        // The callee path starts at the token before the '(', and is null when
                        // nothing precedes it.
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        return GetInstancePathAtPosition(syned, tokenCurrent, nLineCurrent);
                    }
                }
            }
            // Any other token, or no unmatched '(' before the start of the text, means no callee.
            return string.Empty;
        }

        private string GetInstancePathAtPosition(SynEdControl syned, Token tokenCurrent, int nLineCurrent)
        {
            // Without a start token there is no path, which callers tell apart from an empty one.
            if (tokenCurrent == null)
                return null;
            bool bDeclaration = _textEditor is IECTextEditor && ((IECTextEditor)_textEditor).IsDeclarationEditor();
            StringBuilder stringBuilder = new StringBuilder();
            int nArrays = 0; // brackets in array declaration
            // Builds the path right to left by prepending token texts while walking backward.
            // Identifiers, '.', '^', __SYSTEM, THIS and SUPER continue it; ']' opens an index and
            // '[' closes it, and everything inside brackets is taken. From 'i' in 'a[j+1].b^.i'
            // the result is 'a[j+1].b^.i'; any other token outside brackets ends the path.
            while (tokenCurrent != null)
            {
                string stNamePart = GetTokenText(syned, nLineCurrent, tokenCurrent);

                bool bConditionEqualsTrue = true;

                // classification for tokens
                if (tokenCurrent.Id == AbstractTokenMarker.COMMENT || tokenCurrent.Id == AbstractTokenMarker.PRAGMA || tokenCurrent.Id == AbstractTokenMarker.DOC_COMMENT || tokenCurrent.Id == 253 || tokenCurrent.Id == 254)
                    tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                else if (bDeclaration && tokenCurrent.Id == AbstractTokenMarker.OPERATOR && stNamePart == ":=" && stringBuilder.Length == 0)
                    tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                else
                {
                    if (tokenCurrent.Id == AbstractTokenMarker.IDENTIFIER)
                        bConditionEqualsTrue = false;
                    else if (tokenCurrent.Id == AbstractTokenMarker.OPERATOR)
                        switch (stNamePart.ToUpperInvariant())
                        {
                            case ".":
                            case "^":
                            case "__SYSTEM":
                                bConditionEqualsTrue = false;
                                break;
                            case "]":
                                nArrays++;
                                bConditionEqualsTrue = false;
                                break;
                            case "[":
                                if (nArrays == 0)
                                {
                                    // A '[' with no open ']' after it ends the path like any other
                                    // operator.
                                    bConditionEqualsTrue = true;
                                    break;
                                }

                                nArrays--;
                                bConditionEqualsTrue = false;
                                break;
                            default:
                                bConditionEqualsTrue = true;
                                break;
                        }
                    else if (tokenCurrent.Id == AbstractTokenMarker.KEYWORD)
                        switch (stNamePart.ToUpperInvariant())
                        {
                            case "THIS":
                            case "SUPER":
                            case "__SYSTEM":
                                bConditionEqualsTrue = false;
                                break;
                            default:
                                bConditionEqualsTrue = true;
                                break;
                        }
                    else
                        bConditionEqualsTrue = true;

                    // actual end (dictated by "bConditionEqualsTrue") or more to come?
                    if (bConditionEqualsTrue && nArrays <= 0)
                        break;
                    // Text is inserted at the front because the tokens arrive from right to left.
                    stringBuilder.Insert(0, stNamePart);
                    Token tokenLast = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                    // Two identifiers in a row, such as a type name before a variable name, end
                    // the path after the later one; 'x y' gives 'y'.
                    if (tokenLast == null || (tokenCurrent.Id == AbstractTokenMarker.IDENTIFIER && tokenLast.Id == AbstractTokenMarker.IDENTIFIER))
                        break;
                    tokenCurrent = tokenLast;
                }
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Get the instance path of a given position.
        /// </summary>
        /// <param name="syned"></param>
        /// <param name="nPosition">Position to check.</param>
        /// <returns>Instance path.</returns>
        private string GetInstancePathAtPosition(SynEdControl syned, int nPosition)
        {
            // Resolves the token and buffer line at the offset; with no token there the result is
            // null.
            Token tokenCurrent = syned.GetToken(nPosition);
            int nLineCurrent = syned.Buffer.FindLineByOffset(nPosition);
            if (tokenCurrent == null)
                return null;

            return GetInstancePathAtPosition(syned, tokenCurrent, nLineCurrent);
        }

        public override bool ReplaceIntelliSenseToken(SynEdControl syned, Token token)
        {
            // The token text is read on the line of the list's start position; true is returned
            // only when that text consists of letters, digits and '_', which includes empty text.
            int nLineCurrent = syned.Buffer.FindLineByOffset(syned.IntelliSensePosition);
            string tokenText = GetTokenText(syned, nLineCurrent, token);
            foreach (char c in tokenText)
                if (!Char.IsLetterOrDigit(c) && c != '_')
                    return false;
            return true;
        }

        public override bool AfterKeyDown(SynEdControl syned, KeyEventArgs e)
        {
            // close IntelliSense if token breaks
            if (syned.IntelliSense != null && syned.IntelliSensePosition > 0 && syned.IntelliSensePosition != syned.CaretPosition)
                if (syned.IntelliSensePosition > syned.CaretPosition || syned.FindScreenLineByOffset(syned.IntelliSensePosition) != syned.FindScreenLineByOffset(syned.CaretPosition))
                {
                    // The list closes when the caret moved before its start or onto another screen
                    // line; a start position of 0 is left out of this check.
                    syned.CloseIntelliSense(true);
                    return false;
                }
            // transform declaration line
            if (e.KeyCode == Keys.Return && e.Control && _textEditor.EnableAutoTransformDeclLine)
            {
                // Ctrl+Return with EnableAutoTransformDeclLine rewrites the caret's line through
                // TransformDecl, except at the buffer start or right after a comment or doc
                // comment.
                Token tokenLast = syned.CaretPosition > 0 ? syned.GetToken(syned.CaretPosition - 1) : null;
                bool bNoTransform = tokenLast == null || tokenLast.Id == AbstractTokenMarker.COMMENT || tokenLast.Id == AbstractTokenMarker.DOC_COMMENT;
                if (!bNoTransform)
                {
                    string stLine = syned.Buffer.GetLineText(syned.CaretLine);
                    stLine = TransformDecl(stLine);
                    try
                    {
                        // Removal and insertion form one compound action that is always ended in
                        // finally, even when an edit throws; exceptions from the edits are
                        // swallowed. The new text gets a trailing '\n'.
                        syned.Buffer.BeginCompoundAction();
                        syned.Buffer.Remove(syned.Buffer.GetLineStartOffset(syned.CaretLine), syned.Buffer.GetLineLength(syned.CaretLine));
                        syned.Buffer.Insert(syned.Buffer.GetLineStartOffset(syned.CaretLine), stLine + '\n');
                    }
                    catch
                    {
                    }
                    finally
                    {
                        syned.Buffer.EndCompoundAction();
                    }
                }
                // The key is never reported as handled, whether or not the line was rewritten.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Transform a declaration line into full line including keywords, dots etc.
        /// </summary>
        /// <param name="stLine">Declaration line.</param>
        /// <returns>Transformed line.</returns>
        private static string TransformDecl(string stLine)
        {
            // Five whole-line shorthands map straight to section keywords, compared
            // case-insensitively; 'vio' becomes VAR_IN_OUT.
            if (string.Compare(stLine, "v", StringComparison.OrdinalIgnoreCase) == 0)
                return "VAR";
            if (string.Compare(stLine, "ev", StringComparison.OrdinalIgnoreCase) == 0)
                return "END_VAR";
            if (string.Compare(stLine, "vi", StringComparison.OrdinalIgnoreCase) == 0)
                return "VAR_INPUT";
            if (string.Compare(stLine, "vo", StringComparison.OrdinalIgnoreCase) == 0)
                return "VAR_OUTPUT";
            if (string.Compare(stLine, "vio", StringComparison.OrdinalIgnoreCase) == 0)
                return "VAR_IN_OUT";

            // Otherwise the line is scanned as a shorthand declaration: names and type operators
            // are collected in order, the last keyword or constant becomes the initial value, and
            // the last comment's text becomes an AT address.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stLine, true, true, true, true);
            Debug.Assert(scanner != null);
            int nDiagonals = 0;
            string stAt = null;
            IToken tokenInit = null;
            // The rewritten line always starts with one tab.
            StringBuilder stResult = new StringBuilder("\t");
            string stTurbo = null;
            IToken token = null;
            // Scanning stops at EOF or at an EndPou operator.
            while (scanner.GetNext(ref token) != TokenType.EOF && (token.Type != TokenType.Operator || scanner.GetOperator(token) != Operator.EndPou))
            {
                switch (token.Type)
                {
                    // Each word is held back in stTurbo and the previous one is written out, with
                    // ', ' before all but the first, so that the last word can become the type. 'a
                    // b i' writes 'a, b' and holds 'i'.
                    case TokenType.Identifier:
                        if (nDiagonals > 1)
                            stResult.Append(", ");
                        if (nDiagonals > 0)
                            stResult.Append(stTurbo);
                        stTurbo = scanner.GetTokenText(token);
                        nDiagonals++;
                        break;
                    case TokenType.Operator:
                        switch (scanner.GetOperator(token))
                        {
                            // These type operators are collected exactly like identifiers, so a
                            // full type name ends up held back as the last word.
                            case Operator.Bool:
                            case Operator.Int:
                            case Operator.Long:
                            case Operator.DInt:
                            case Operator.Real:
                            case Operator.UInt:
                                {
                                    if (nDiagonals > 1)
                                        stResult.Append(", ");
                                    if (nDiagonals > 0)
                                        stResult.Append(stTurbo);
                                    stTurbo = scanner.GetTokenText(token);
                                    nDiagonals++;
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    case TokenType.Keyword:
                    case TokenType.IntConstant:
                    case TokenType.RealConstant:
                    case TokenType.StringConstant:
                        // A later keyword or constant overwrites an earlier one, so only the last
                        // is used as initial value.
                        tokenInit = token;
                        break;
                    case TokenType.Comment:
                        // Likewise only the last comment's text is kept for the AT part.
                        stAt = scanner.GetTokenText(token);
                        break;
                    case TokenType.InvalidToken:
                    case TokenType.VersionInfo:
                    case TokenType.PragmaBegin:
                    case TokenType.PragmaEnd:
                    case TokenType.EOF:
                    default:
                        break;
                }
            }
            // With at least two words, the held-back last word is matched case-insensitively
            // against a one-letter or full type name (B/BOOL, D/DINT, I/INT, L/LINT, R/REAL,
            // S/STRING, T/TIME, U/UINT, W/WORD) and replaced by the full name.
            if (nDiagonals < 2 || string.Compare(stTurbo, "B", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "BOOL", StringComparison.OrdinalIgnoreCase) != 0)
            {
                if (nDiagonals < 2 || string.Compare(stTurbo, "D", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "DINT", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    if (nDiagonals < 2 || string.Compare(stTurbo, "I", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "INT", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        if (nDiagonals < 2 || string.Compare(stTurbo, "L", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "LINT", StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            if (nDiagonals < 2 || string.Compare(stTurbo, "R", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "REAL", StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                if (nDiagonals < 2 || string.Compare(stTurbo, "S", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "STRING", StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    if (nDiagonals < 2 || string.Compare(stTurbo, "T", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "TIME", StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        if (nDiagonals < 2 || string.Compare(stTurbo, "U", StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(stTurbo, "UINT", StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            if (nDiagonals >= 2 && (string.Compare(stTurbo, "W", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stTurbo, "WORD", StringComparison.OrdinalIgnoreCase) == 0))
                                                // word
                                                stTurbo = "WORD";
                                            else
                                            {
                                                // No type matched: a line without any word is
                                                // returned unchanged; otherwise the held-back word
                                                // is written as a further name and BOOL becomes the
                                                // type, so 'x y' gives 'x, y: BOOL;' and 'x' alone
                                                // gives 'x: BOOL;'.
                                                if (nDiagonals == 0)
                                                    // initializer or other syntax errors => do nothing
                                                    return stLine;

                                                if (nDiagonals >= 2)
                                                    stResult.Append(", ");
                                                stResult.Append(stTurbo);
                                                // bool
                                                stTurbo = "BOOL";
                                            }
                                        }
                                        else
                                            // uint
                                            stTurbo = "UINT";
                                    }
                                    else
                                        // time
                                        stTurbo = "TIME";
                                }
                                else
                                    // string
                                    stTurbo = "STRING";
                            }
                            else
                                // real
                                stTurbo = "REAL";
                        }
                        else
                            // lint
                            stTurbo = "LINT";
                    }
                    else
                        // int
                        stTurbo = "INT";
                }
                else
                    // dint
                    stTurbo = "DINT";
            }
            else
                // bool
                stTurbo = "BOOL";

            // The AT part comes between the names and the colon.
            if (stAt != null)
                stResult.AppendFormat(" AT {0}", stAt);
            stResult.Append(": ");
            // The type name is mapped back to an operator to choose the initializer format; 'c i
            // 5' becomes a tab plus 'c: INT := 5;'.
            switch (scanner.StrToOpr(stTurbo))
            {
                case Operator.Bool:
                    // For BOOL an integer 0 gives FALSE and any other integer TRUE, while a
                    // keyword such as TRUE is copied verbatim.
                    if (tokenInit != null && tokenInit.Type == TokenType.IntConstant)
                    {
                        if (scanner.GetTokenText(tokenInit) == "0")
                            stResult.Append("BOOL := FALSE;");
                        else
                            stResult.Append("BOOL := TRUE;");
                    }
                    else if (tokenInit != null && tokenInit.Type == TokenType.Keyword)
                        stResult.AppendFormat("BOOL := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("BOOL;");
                    break;
                case Operator.DInt:
                    if (tokenInit != null)
                        stResult.AppendFormat("DINT := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("DINT;");
                    break;
                case Operator.Int:
                    if (tokenInit != null)
                        stResult.AppendFormat("INT := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("INT;");
                    break;
                case Operator.Long:
                    if (tokenInit != null)
                        stResult.AppendFormat("LINT := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("LINT;");
                    break;
                case Operator.Real:
                    // For REAL an integer gets '.0' appended, so 3 becomes 'REAL := 3.0;'; a real
                    // constant is copied as is.
                    if (tokenInit != null && tokenInit.Type == TokenType.IntConstant)
                        stResult.AppendFormat("REAL := {0}.0;", scanner.GetTokenText(tokenInit));
                    else if (tokenInit != null && tokenInit.Type == TokenType.RealConstant)
                        stResult.AppendFormat("REAL := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("REAL;");
                    break;
                case Operator.String:
                    // For STRING an integer is taken as the length, 'STRING(80);', while a string
                    // constant becomes the initial value.
                    if (tokenInit != null && tokenInit.Type == TokenType.IntConstant)
                        stResult.AppendFormat("STRING({0});", scanner.GetTokenText(tokenInit));
                    else if (tokenInit != null && tokenInit.Type == TokenType.StringConstant)
                        stResult.AppendFormat("STRING := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("STRING;");
                    break;
                case Operator.Time:
                    // For TIME an integer is read as milliseconds, so 500 becomes 'TIME :=
                    // T#500ms;'.
                    if (tokenInit != null && tokenInit.Type == TokenType.IntConstant)
                        stResult.AppendFormat("TIME := T#{0}ms;", scanner.GetTokenText(tokenInit));
                    else if (tokenInit != null && tokenInit.Type == TokenType.TimeConstant)
                        stResult.AppendFormat("TIME := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.AppendFormat("TIME;");
                    break;
                case Operator.UInt:
                    if (tokenInit != null)
                        stResult.AppendFormat("UINT := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("UINT;");
                    break;
                case Operator.Word:
                    if (tokenInit != null)
                        stResult.AppendFormat("WORD := {0};", scanner.GetTokenText(tokenInit));
                    else
                        stResult.Append("WORD;");
                    break;
                case Operator.Void:
                case Operator.ExitLoop:
                case Operator.NextIteration:
                case Operator.ReturnValue:
                case Operator.EndEnumeration:
                case Operator.EndPou:
                case Operator.ContinueOp:
                case Operator.VarDecl:
                default:
                    break;
            }
            // Text after the scanner's stop position is kept as a '//' comment, with a leading
            // '(*' and trailing '*)' removed.
            string stComment = stLine.Substring(scanner.SourceOffset).Trim();
            if (stComment.StartsWith("(*"))
                stComment = stComment.Substring(2);
            if (stComment.EndsWith("*)"))
                stComment = stComment.Substring(0, stComment.Length - 2);
            if (stComment.Length > 0)
                stResult.AppendFormat("\t// {0}", stComment);
            return stResult.ToString();
        }
        /// <summary>
        /// Find the start of a brackets block with given offset.
        /// </summary>
        /// <param name="control">SynEdControl.</param>
        /// <param name="line">Absolute line number of hit test.</param>
        /// <param name="lineOffset">Offset in the line.</param>
        /// <param name="cancelIfTooSlow">Cancel if block has been not found.</param>
        /// <param name="token">Receives block start token.</param>
        /// <param name="bracketNode">Receives bracket details.</param>
        /// <returns>True if bracket has been found.</returns>
        private bool FindBracketStart(SynEdControl control, int line, int lineOffset, bool cancelIfTooSlow, out Token token, out BracketNode bracketNode)
        {
            // Walks backward from the given token to the nearest enclosing opener: closers (block
            // nodes without forward nodes) raise nLevel, an opener at level 0 ends the search and
            // a deeper opener lowers it. Nodes with both forward and backward nodes leave the
            // level unchanged.
            if (control == null)
                throw new ArgumentNullException("control");

            // find bracket start
            bracketNode = null;
            token = control.GetToken(line, lineOffset);
            // Without a token at the position there is nothing to start from.
            if (token == null)
                return false;
            DateTime dtStart = DateTime.Now;
            long lStartTicks = dtStart.Ticks;
            int nLevel = 0;
            while (token != null)
            {
                if (cancelIfTooSlow)
                {
                    DateTime dtCurrent = DateTime.Now;
                    // Same 25 ms limit as FindMatchingBracket when cancelIfTooSlow is set.
                    if (dtCurrent.Ticks - lStartTicks > 250000)
                        // cancelled
                        return false;
                }
                int nOffset = control.Buffer.GetLineStartOffset(line) + token.Offset;
                string stToken = control.Buffer.GetText(nOffset, token.Length);
                bracketNode = BracketNode.Get(token.Id, stToken);
                if (bracketNode != null && bracketNode.IsBlock)
                {
                    if (bracketNode.ForwardNodes == null || bracketNode.ForwardNodes.Length == 0)
                        ++nLevel;
                    else if (bracketNode.BackwardNodes == null || bracketNode.BackwardNodes.Length == 0)
                    {
                        if (nLevel == 0)
                            break;
                        --nLevel;
                    }
                }
                token = GetNextToken(control, token, ref line, false);
            }
            if (bracketNode == null)
                return false;
            Debug.Assert(token != null);
            Debug.Assert(nLevel == 0);
            return true;
        }

        public override bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition)
        {
            // Re-evaluates on every call; the ref values are overwritten, with null and -1 when no
            // tip applies.
            return GetQuickTipForPosition(syned, position, out quickTipData, out quickTipPosition);
        }

        /// <summary>
        /// Gets the quick tip data if "position" is between an open brace and its matching close brace.
        /// </summary>
        /// <param name="syned">SynEdControl.</param>
        /// <param name="position">Caret position.</param>
        /// <param name="quickTipData">Quick tip.</param>
        /// <param name="quickTipPosition">Position of popup window in editor control.</param>
        /// <returns>True if success.</returns>
        private bool GetQuickTipForPosition(SynEdControl syned, int position, out QuickTipData quickTipData, out int quickTipPosition)
        {
            position--; // to allow "funcname(||)-popup"
            int nLevel = 0;
            // Starting one character before the caret, moves left until a token is found, then
            // walks tokens backward: ')' raises nLevel, '(' lowers it, and the first unmatched '('
            // belongs to the call. With the caret after 'f(a, g(b), ' the walk passes g's pair and
            // stops at f's '('.
            int nLine = syned.Buffer.FindLineByOffset(position);
            if (nLine >= 0)
            {
                int nOffset = position - syned.Buffer.GetLineStartOffset(nLine);
                Token token = syned.GetToken(nLine, nOffset);
                while (token == null)
                {
                    // Moving left past the buffer start leaves no token and ends in the failure
                    // values.
                    if (--position < 0)
                        break;
                    nLine = syned.Buffer.FindLineByOffset(position);
                    nOffset = position - syned.Buffer.GetLineStartOffset(nLine);
                    token = syned.GetToken(nLine, nOffset);
                }
                while (token != null)
                {
                    int nTokenOffset = syned.Buffer.GetLineStartOffset(nLine) + token.Offset;
                    string stToken = syned.Buffer.GetText(nTokenOffset, token.Length);
                    if (stToken == ")")
                        nLevel++;
                    else if (stToken == "(")
                    {
                        nLevel--;
                        if (nLevel < 0)
                        {
                            string stPath;
                            bool bParam;
                            // The path is taken right after the '(', so GetInstancePath resolves
                            // the callee in front of it; an empty path or '.' gives no tip.
                            if (GetInstancePath(syned, nTokenOffset + token.Length, out stPath, out bParam))
                                if (!String.IsNullOrEmpty(stPath) && stPath != ".")
                                {
                                    QuickTipData ghostQuickTipData = _textEditor.GetQuickTipData(stPath);
                                    if (ghostQuickTipData != null)
                                    {
                                        quickTipData = ghostQuickTipData;
                                        // The tip is placed at the '(' offset minus the path
                                        // length, the path's start when it has no spaces;
                                        // 'fb.Run(' with '(' at offset 100 gives 94.
                                        quickTipPosition = nTokenOffset - stPath.Length;
                                        return true;
                                    }
                                }
                        }
                    }
                    else if (stToken == ";") // #59798
                        break;
                    token = GetNextToken(syned, token, ref nLine, false);
                }
            }
            // Failure values used for every path that finds no tip.
            quickTipData = null;
            quickTipPosition = -1;
            return false;
        }

        public override void QueryStartQuickTip(SynEdControl syned, int position)
        {
            QuickTipData quickTipData;
            int quickTipPosition;
            // Shows the tip only when one is found; otherwise nothing happens.
            if (GetQuickTipForPosition(syned, position, out quickTipData, out quickTipPosition))
                syned.DisplayQuickTip(quickTipData, quickTipPosition);
        }
    }

    #endregion
}
