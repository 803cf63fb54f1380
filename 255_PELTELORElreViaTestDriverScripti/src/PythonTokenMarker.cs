using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Component;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Plugins;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Dialogs;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.UserHelp;

namespace PELTELOR.ElreVia.TestDriverScripting {
    /// <summary>
    /// Line-based Python highlighter. Only triple-quoted strings can carry over to the next line,
    /// and that state is passed between lines in a ContextModel.
    /// </summary>
    internal class PythonTokenMarker : ITokenMarker {

        private static List<string> keywords = new List<string>(new string[] {
            "and", "as", "assert",
            "break",
            "class", "continue",
            "def", "del",
            "elif", "else", "except", "exec",
            "finally", "for", "from",
            "global",
            "if", "import", "in", "is",
            "lambda",
            "not",
            "or",
            "pass", "print",
            "raise", "return",
            "try",
            "while", "with",
            "yield"
        }); 

        #region ITokenMarker Member
        /// <summary>
        /// The returned ContextModel is given back as prevContext for the following line; null
        /// means the first line or no string open.
        /// </summary>
        public object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested) {
            // Always asks for the next line to be retokenized, because an opened or closed triple
            // string changes how later lines are read.
            bNextLineRequested = true;

            ContextModel context;
            if (prevContext == null) {
                context = new ContextModel();
            }
            else {
                context = (ContextModel)prevContext;
            }

            // A true CheckNext means this line starts inside an unterminated triple string whose
            // delimiter is held in Matcher.
            bool bCheckNext = context.CheckNext;
            string stMatcher = context.Matcher;
            int iTokenLen = 1;

            // Each branch sets iTokenLen, so the loop jumps past the whole token; every branch
            // yields at least 1 for a non-empty match, so the loop always moves forward.
            for (int i = 0; i < stLine.Length; i += iTokenLen) {
                char ch = stLine[i];

                //we need no syntax highlighting, if we're reading a possible python string.
                if (!bCheckNext) {
                    // A quote opens a string only when the quote itself is not escaped by a
                    // preceding backslash.
                    if (ch == '\"' || ch == '\'') {
                        //a new python string or the end of a previous, that's not marked as an escaped.
                        if (i <= 0 || stLine[i-1] != '\\') {
                            /*first decide whether we might have a triple-string. 
                             * That means, the next two characters still have to be ' or ". Then
                             * create a string matcher of that length and get the match or the rest of the
                             * line, as there might not be a match in a single line. bCheckNext is set in this 
                             * function.
                             */
                            if (i + 2 < stLine.Length && stLine[i + 1] == ch && stLine[i + 2] == ch) {
                                // For '''x''' the search starts 3 past the opening quote, so the
                                // opening quotes cannot count as the closing match.
                                stMatcher = new String(ch, 3); //three-times the character for the match
                                // Only triple strings update bCheckNext; if no closing triple
                                // quote is found, the token takes the rest of the line and the
                                // next line starts inside the string.
                                iTokenLen = GetMatchOrRestOfLine(stLine, stMatcher, i, stMatcher.Length, out bCheckNext);
                            }
                            //for each other case, it's a simple string.
                            else {
                                stMatcher = ch.ToString(); //one-times the character for the match
                                // A single-quoted string never carries over; without a closing
                                // quote it simply ends at the end of the line.
                                iTokenLen = GetMatchOrRestOfLine(stLine, stMatcher, i, 1);
                            }
                            //handle the string and continue with the next token.
                            tokenHandler.HandleToken(Style.STRING, i, iTokenLen, graphics, null);
                            // Skips the checks below so that the quote is not tokenized a second
                            // time as a word.
                            continue;
                        }
                    }
                }
                //handle a comment -- rest of the line
                if (!bCheckNext && ch == '#') {
                    // A '#' outside a string colours everything to the end of the line as a
                    // comment.
                    iTokenLen = GetRestOfLine(stLine, i);
                    tokenHandler.HandleToken(Style.COMMENT, i, iTokenLen, graphics, null);
                }
                //handle a tabstop
                else if (ch == '\t') {
                    iTokenLen = 1;
                    // Tabs and whitespace are emitted as their own tokens even inside a continued
                    // string, so they are not given the string style.
                    tokenHandler.HandleToken(Token.TAB, i, iTokenLen, graphics, null);
                }
                //handle a whitespace
                else if (Char.IsWhiteSpace(stLine, i)) {
                    iTokenLen = 1;
                    tokenHandler.HandleToken(Token.WHITESPACE, i, iTokenLen, graphics, null);
                }
                //if we process a string
                else if (bCheckNext) {
                    // Continues a string opened on an earlier line; the search starts at this
                    // character (offset 0) and clears bCheckNext once the closing triple quote is
                    // found.
                    iTokenLen = GetMatchOrRestOfLine(stLine, context.Matcher, i, 0, out bCheckNext);
                    tokenHandler.HandleToken(Style.STRING, i, iTokenLen, graphics, null);
                }
                //handle a command or a keyword
                else {
                    bool bIsKeyword;
                    // Any other character starts a word; punctuation yields a one-character token
                    // that is never a keyword.
                    iTokenLen = GetCommandLength(stLine, i, out bIsKeyword);

                    if (bIsKeyword)
                        tokenHandler.HandleToken(Style.KEYWORD, i, iTokenLen, graphics, null);
                    else
                        tokenHandler.HandleToken(Style.DEFAULT, i, iTokenLen, graphics, null);
                }
            }
            // Zero-length end marker placed at the line end, also emitted for empty lines.
            tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);

            //return the Tokens of one line as an object
            return new ContextModel(stMatcher, bCheckNext);
        }

        /// <summary>
        /// Finds the matching open or close token for the (open or close) token at the given line and offset.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="nLine"></param>
        /// <param name="nLineOffset"></param>
        /// <param name="bCancelIfTooSlow">If set, the control will show a notification to the user and the parameter must be rechecked if the user cancels the operation because it would take too long to complete.</param>
        /// <param name="nBracketOffset"></param>
        /// <param name="nBracketLength"></param>
        public void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength) {
            // in python, there are no closing or opening brackets
            nBracketOffset = -1;
            // -1 for offset and length signals that no matching bracket exists.
            nBracketLength = -1;
        }

        /// <summary>
        /// Contains all characters that do not build a separate word.
        /// Calling SetText and then SelectAll may select more characters than would be expected if you select
        /// an existing word with DoubleClick. In this case, this property might help.
        /// </summary>
        public string NoWordSep { get { return string.Empty; } }

        /// <summary>
        /// Contains all characters that separate a single word from a word.
        /// Calling SetText and then SelectAll may select more characters than would be expected if you select
        /// an existing word with DoubleClick. In this case, this property might help.
        /// </summary>
        public string WordBreakChars { get { return string.Empty; } }

        /// <summary>
        /// Gets the indentation text appropriate for the line, including whitespace characters.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="nLine"></param>
        /// <returns></returns>
        public string AutoIndent(SynEdControl control, int nLine) {
            return null;
        }

        /// <summary>
        /// Gets the indentation depth appropriate for the line.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="nLine"></param>
        /// <returns></returns>
        public int GetIndentForLine(SynEdControl control, int nLine) {
            return 0;
        }

        /// <summary>
        /// Reacts to keys after they were processed by the syntax editor control.
        /// </summary>
        /// <param name="syned">The syntax editor control.</param>
        /// <param name="e">The key event args.</param>
        /// <returns><c>True</c> if the processing should be canceled, otherwise <c>false</c>.</returns>
        public bool AfterKeyDown(SynEdControl syned, KeyEventArgs e) {
            return false;
        }

        /// <summary>
        /// Reacts to the after user input on the control.
        /// </summary>
        /// <param name="control">The control receiving the input.</param>
        /// <param name="ch">The input character.</param>
        /// <returns><c>True</c> if the handling of the input should be canceled, <c>False otherwise</c> otherwise.</returns>
        public bool AfterUserInput(SynEdControl control, char ch) {
            return false;
        }

        /// <summary>
        /// Reacts to the before user input on the control.
        /// </summary>
        /// <param name="control">The control receiving the input.</param>
        /// <param name="ch">The input character.</param>
        /// <returns><c>True</c> if the handling of the input should be canceled, <c>False otherwise</c> otherwise.</returns>
        public bool BeforeUserInput(SynEdControl control, char ch) {
            return false;
        }

        /// <summary>
        /// Returns if the Intellisense should be opened, after an input of the <paramref name="syned"/> control.
        /// This method is only called, when Intellisense is configured to be opened automatically.
        /// </summary>
        /// <param name="syned">The call sending instance.</param>
        /// <returns><c>True</c> if Intellisense should be opened, otherwise <c>false</c>.</returns>
        public bool OpenIntellisenseOnUserInput(SynEdControl syned) {
            return false;
        }

        /// <summary>
        /// Replaces the intellisense token used in a intellisense insertion onDoubleClick.
        /// If this method returns <c>False</c>, the token will keep unchanged.
        /// </summary>
        /// <param name="control">The editor control.</param>
        /// <param name="token">The intellisense token.</param>
        /// <returns><c>True</c> if token is replaced, otherwise <c>false</c>.</returns>
        public bool ReplaceIntelliSenseToken(SynEdControl control, Token token) {
            return false;
        }

        /// <summary>
        /// Searches for a preselection token outside the intellisense token list.
        /// </summary>
        /// <param name="syned">The syntax editor control.</param>
        /// <param name="nPosition">The current position in the text buffer.</param>
        /// <param name="nLineToken">The line of the preselection token.</param>
        /// <returns>The preselection token, if found one, otherwise <c>null</c>.</returns>
        public Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken) {
            nLineToken = 0;
            return null;
        }

        public bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition) {
            return false;
        }

        public void QueryStartQuickTip(SynEdControl syned, int position) {
        }

        #endregion ITokenMarker Member

        #region private methods

        /// <summary>
        /// Provides the length of the python string without an end in the current line or the 
        /// rest of the string till its end.
        /// bIsEndOfLine is false, if a matching string was found, otherwise true.
        /// </summary>
        /// <param name="stLine"></param>
        /// <param name="stMatcher"></param>
        /// <param name="iStart"></param>
        /// <param name="iOffset"></param>
        /// <returns></returns>
        private static int GetMatchOrRestOfLine(string stLine, string stMatcher, int iStart, int iOffset, out bool bIsEndOfLine) {   
            // The bound stops where fewer than the matcher's length characters remain, so
            // Substring cannot overrun the line.
            for (int i = iStart + iOffset; i + (stMatcher.Length -1) < stLine.Length; i++) {
                //if the current match is escaped, continue with the matching string, not the character of the match itself
                if (stLine[i] == '\\') {
                    // Skips the escaped character as well, so \" or \' does not close the string.
                    i++;
                    continue;
                }
                /*check, whether the string with the length of the matcher at the current position
                 *is the matcher itself.
                 */
                if (stLine.Substring(i, stMatcher.Length).Equals(stMatcher)) {
                    //the match ends in this line.
                    bIsEndOfLine = false;
                    //return the length of the token from begin till end
                    return i + stMatcher.Length - iStart;
                }
            }
            //we're at the end of the line, since the match will start/stop in one of the following lines.
            bIsEndOfLine = true;

            //if there is no match available in the current line, return the rest of the line.
            return GetRestOfLine(stLine, iStart);
        }

        /// <summary>
        /// Overloaded function in case, calling function doesn't want to check for bool bIsEndOfLine.
        /// Discards this value and returns just the integer of GetMatchOrRestOfLine.
        /// </summary>
        /// <param name="stLine"></param>
        /// <param name="stMatcher"></param>
        /// <param name="iStart"></param>
        /// <param name="iOffset"></param>
        /// <returns></returns>
        private static int GetMatchOrRestOfLine(string stLine, string stMatcher, int iStart, int iOffset ) {
            bool discard;
            // Used for single-quoted strings, whose unterminated state is not carried into the
            // next line.
            return GetMatchOrRestOfLine(stLine, stMatcher, iStart, iOffset, out discard);
        }

        /// <summary>
        /// Returns the rest of the line.
        /// </summary>
        /// <param name="stLine"></param>
        /// <param name="iStart"></param>
        /// <returns></returns>
        private static int GetRestOfLine(string stLine, int iStart) {
            // Length from iStart to the end of the line; 0 only when iStart equals the length.
            return stLine.Length - iStart;
        }

        /// <summary>
        /// Returns the length of the next command / keyword and if the command is a keyword bIsKeyWord
        /// is true.
        /// </summary>
        /// <param name="stLine"></param>
        /// <param name="iStart"></param>
        /// <param name="bIsKeyWord"></param>
        /// <returns></returns>
        private static int GetCommandLength(string stLine, int iStart, out bool bIsKeyWord) {
            // The first character is always included, so the length is at least 1 even when it is
            // not a letter, digit or underscore.
            char ch = stLine[iStart];
            StringBuilder sb = new StringBuilder(ch.ToString());
            for (int i = iStart + 1; i < stLine.Length; i++) {
                ch = stLine[i];
                // Identifiers continue over letters, digits and underscores; keyword matching is
                // case-sensitive, so "If" is not a keyword.
                if (!Char.IsLetterOrDigit(ch) && ch != '_')
                    break;
                sb.Append(ch.ToString());
            }
            bIsKeyWord = keywords.Contains(sb.ToString());
            return sb.Length;
        }

        #endregion methods
    }
}
