namespace PELTELOR.ElreVia.TestDrvScripting
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Drawing;
    using System.Collections.Generic;
    using System;
    using System.Text;

    /// <summary>
    /// Holds information about multiline comment assumptions to grant them over multiple lines
    /// </summary>
    internal class ContextModel
    {
        /// <summary>
        /// Carries open triple-quoted string state from one line to the next.
        /// </summary>
        private bool _bCheckNext;
        private string _stMatcher;

        /// <summary>
        /// Creates a default Context not checking for further scanning and containing no commands
        /// </summary>
        internal ContextModel ()
        {
            Matcher = "";
            CheckNext = false;
        }

        /// <summary>
        /// Creates a Context using the given parameters
        /// </summary>
        internal ContextModel (string stMatcher, bool bCheckNext)
        {
            Matcher = stMatcher;
            CheckNext = bCheckNext;
        }
        
        /// <summary>
        /// Determines whether scanning is furhter needed and specified in <see cref="Matcher"/> 
        /// </summary>
        internal bool CheckNext
        {
            get { return _bCheckNext; }
            set { _bCheckNext = value; }
        }

        /// <summary>
        /// Gets or sets to <c>Matcher</c> to check for
        /// </summary>
        internal string Matcher
        {
            get { return _stMatcher; }
            set { _stMatcher = value; }
        }
    }

    /// <summary>
    /// Python token marker
    /// </summary>
    internal class PythonTokenMarker : ITokenMarker
    {
        /// <summary>
        /// List of keywords supported by iron python
        /// </summary>
        static List<string> keywords = new List<string>(new string[] {
                                                                    "and",       "as",        "assert",
                                                                    "break",     "class",     "continue",
                                                                    "def",       "del",       "elif",
                                                                    "else",      "except",    "exec",
                                                                    "finally",   "for",       "from",
                                                                    "global",    "if",        "import",
                                                                    "in",        "is",        "lambda",
                                                                    "not",       "or",        "pass",
                                                                    "print",     "raise",     "return",
                                                                    "try",       "while",     "with",
                                                                    "yield",
                                                                    });

        #region ITokenMarker Members

        /// <summary>
        /// Marks the tokens of a script line
        /// </summary>
        /// <param name="prevContext"></param>
        /// <param name="currentContext"></param>
        /// <param name="tokenHandler"></param>
        /// <param name="nLine">number of script line</param>
        /// <param name="stLine">The string line to look on</param>
        /// <param name="graphics"></param>
        /// <param name="bNextLineRequested"></param>
        /// <returns></returns>
        public object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, 
            string stLine, Graphics graphics, out bool bNextLineRequested)
        {
            // Always asks for the next line so state changes propagate even when this line's
            // result is unchanged.
            bNextLineRequested = true;
            ContextModel context;

            if (prevContext == null)
            {
                context = new ContextModel();
            }
            else
            {
                context = (ContextModel) prevContext;
            }

            // A true value means this line starts inside a triple-quoted string that ends with
            // stMatcher.
            bool bCheckNextLine = context.CheckNext;
            string stMatcher = context.Matcher;
            int iCount = 1;

            // iCount is the length of the token just handled, so the loop jumps over the whole
            // token.
            for (int i = 0; i < stLine.Length; i += iCount)
            {
                char iCharacter = stLine[i];
                if (!bCheckNextLine)
                {
                    #region check for string detection
                     // check for string detection
                    if ((iCharacter == '"' || iCharacter == '\'') && (i <= 0 || stLine[i - 1] != '\\'))    // quote without escape
                    {
                        // Three equal quotes open a string that may span lines; the offset 3 skips
                        // the opening quotes so they are not taken as the closing ones.
                        if (i + 2 < stLine.Length && stLine[i + 1] == iCharacter && stLine[i + 2] == iCharacter)  // look for """ or '''
                        {
                            stMatcher = new String(iCharacter, 3);
                            iCount = GetMatchOrRestOfLine(stLine, stMatcher, i, stMatcher.Length, out bCheckNextLine);
                        }
                        else                // look for " or '
                        {
                            stMatcher = iCharacter.ToString();
                            // Single-quoted strings end at the end of the line without carrying
                            // over, since the flag is not passed on.
                            iCount = GetMatchOrRestOfLine(stLine, stMatcher, i, 1);
                        }
                        tokenHandler.HandleToken(Style.STRING, i, iCount, graphics, null);
                        continue;
                    }
                    #endregion
                    #region check for comment
                    // check for comment
                    if (iCharacter == '#')
                    {
                        // A comment runs to the end of the line; '#' inside strings never reaches
                        // here because strings are consumed first.
                        iCount = GetRestOfLine(stLine, i);
                        tokenHandler.HandleToken(Style.COMMENT, i, iCount, graphics, null);
                        continue;
                    }
                    #endregion
                }

                #region check for tab
                if (iCharacter == '\t')
                {
                    iCount = 1;
                    tokenHandler.HandleToken(Token.TAB, i, iCount, graphics, null);
                }
                #endregion
                #region check for whitespace
                else if (Char.IsWhiteSpace(stLine, i))
                {
                    iCount = 1;
                    tokenHandler.HandleToken(Token.WHITESPACE, i, iCount, graphics, null);
                }
                #endregion
                #region check for commands
                // check for commands
                else
                {
                    // check for multiline comment
                    if (bCheckNextLine)
                    {                      
                        // Offset 0 lets the closing quotes match right at the current position,
                        // for example a line starting with """.
                        iCount = GetMatchOrRestOfLine(stLine, context.Matcher, i, 0, out bCheckNextLine);
                        tokenHandler.HandleToken(Style.STRING, i, iCount, graphics, null);
                    }
                    // check for command or KeyWord
                    else
                    {
                        bool bIsKeyWord;

                        // Any non-space character starts a word, so a punctuation character
                        // becomes a one-character default token.
                        iCount = GetCommandLength(stLine, i, out bIsKeyWord);
                        if (bIsKeyWord)
                        {
                            tokenHandler.HandleToken(Style.KEYWORD, i, iCount, graphics, null);
                        }
                        else
                        {
                            tokenHandler.HandleToken(Style.DEFAULT, i, iCount, graphics, null);
                        }
                    }
                }
                #endregion
            }
           
            // The END token with length 0 marks the line end for the token handler.
            tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);
           
            // The returned context becomes prevContext for the following line.
            return new ContextModel(stMatcher, bCheckNextLine);
        }
        

        /// <summary>
        /// Find the location of the bracket to match the one specified
        /// </summary>
        /// <param name="control">The syntax editor control</param>
        /// <param name="nLine">The line number to look for matching brackets on</param>
        /// <param name="nLineOffset">The offset on the line to find matching process for</param>
        /// <param name="bCancelIfTooSlow"></param>
        /// <param name="nBracketOffset">The offset relative to the beginning of the buffer of the matched way to pass</param>
        /// <param name="nBracketLength">The length of the way to pass (Length of "(" or "{" or "["</param>
        public void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, 
            out int nBracketOffset, out int nBracketLength)
        {
            // -1 tells the editor no matching bracket was found; bracket matching is not provided.
            nBracketOffset = -1;
            nBracketLength = -1;
        }

        /// <summary>
        /// Characters that are not included as word seperators
        /// </summary>
        public string NoWordSep
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Characters that end a word for instance a double click selection does not select those characters.
        /// </summary>
        public string WordBreakChars
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Return the designated string each time for the desired line's index
        /// The string should contain only tabs and spaces
        /// </summary>
        /// <param name="control">The syntax editor control</param>
        /// <param name="nLine">The index of the desired line</param>
        /// <returns>Null if auto-indenting isn't in use</returns>
        public string AutoIndent(SynEdControl control, int nLine)
        {
            return null;
        }

        /// <summary>
        /// Gets the indentation level for the specified line.
        /// </summary>
        /// <param name="control">Control to get indent for line</param>
        /// <param name="nLine">The index of the line to get the indentation for</param>
        /// <returns> When no auto-indentation is desired</returns>
        public int GetIndentForLine(SynEdControl control, int nLine)
        {
            return 0;
        }

        /// <summary>
        /// Handles control after KeyDown
        /// </summary>
        /// <param name="syned"></param>
        /// <param name="e"></param>
        /// <returns>Always false (UI not refreshed)</returns>
        public bool AfterKeyDown(SynEdControl syned, KeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Handles control after user input 
        /// </summary>
        /// <param name="control"></param>
        /// <param name="ch"></param>
        /// <returns>Always false (UI not refreshed)</returns>
        public bool AfterUserInput(SynEdControl control, char ch)
        {
            return false;
        }

        /// <summary>
        /// Handles control before user input occured
        /// </summary>
        /// <param name="control"></param>
        /// <param name="ch"></param>
        /// <returns>Always false (UI not refreshed)</returns>
        public bool BeforeUserInput(SynEdControl control, char ch)
        {
            return false;
        }

        /// <summary>
        /// Controls IntelliSense lookup on user input
        /// </summary>
        /// <param name="syned"></param>
        /// <returns>Always false ((UI not refreshed)</returns>
        public bool OpenIntellisenseOnUserInput(SynEdControl syned)
        {
            return false; // don't open
        }

        public bool ReplaceIntelliSenseToken(SynEdControl control, Token token)
        {
            return false;
        }

        /// <summary>
        /// Not needed
        /// </summary>
        /// <param name="syned"></param>
        /// <param name="nPosition"></param>
        /// <param name="nLineToken"></param>
        /// <returns></returns>
        public Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken)
        {
            nLineToken = 0;
            return null;
        }
        #endregion


        /// <summary>
        /// Gets the length up to and including the next match, or the rest of the line if there is none
        /// </summary>
        /// <param name="stLine"></param>
        /// <param name="stMatcher"></param>
        /// <param name="iStart"></param>
        /// <param name="iOffset"></param>
        /// <param name="bIsEndOfLine"></param>
        /// <returns></returns>
        private static int GetMatchOrRestOfLine(string stLine, string stMatcher, int iStart, int iOffset, out bool bIsEndOfLine)
        {
            // check match string
            for (int i = iStart + iOffset; i + stMatcher.Length - 1 < stLine.Length; i++)
            {
                if (stLine[i] == '\\')  // escaped character
                {
                    // Skips the escaped character together with the loop increment, so \" never
                    // closes a string.
                    i++;//ignore next character when you reach an escape character
                }
                else if (stLine.Substring(i, stMatcher.Length).Equals(stMatcher))
                {
                    bIsEndOfLine = false;
                    // The length includes the closing match; for example 'ab' starting at 0 gives
                    // 4.
                    return i + stMatcher.Length - iStart;
                }
            }

            // no matching found return rest of line
            bIsEndOfLine = true;
            return GetRestOfLine(stLine, iStart);
        }

        /// <summary>
        /// Gets the length up to and including the next match, or the rest of the line if there is none
        /// </summary>
        /// <param name="stLine"></param>
        /// <param name="stMatcher"></param>
        /// <param name="iStart"></param>
        /// <param name="iOffset"></param>
        /// <returns></returns>
        private static int GetMatchOrRestOfLine(string stLine, string stMatcher, int iStart, int iOffset)
        {
            bool bIsEndOfLine;

            return GetMatchOrRestOfLine(stLine, stMatcher, iStart, iOffset, out bIsEndOfLine);
        }

        /// <summary>
        /// Gets the rest of a line after a desired scanning has failed
        /// </summary>
        /// <param name="stLine">Line content</param>
        /// <param name="iStart">Index where scanning failed</param>
        /// <returns>Length of rest of line</returns>
        private static int GetRestOfLine(string stLine, int iStart)
        {
            return stLine.Length - iStart;
        }

        /// <summary>
        /// Gets the length of the word starting at the given index and whether it is a keyword
        /// </summary>
        /// <param name="stLine"></param>
        /// <param name="iStart"></param>
        /// <param name="bIsKeyWord"></param>
        /// <returns></returns>
        private static int GetCommandLength(string stLine, int iStart, out bool bIsKeyWord)
        {
            char iCharacter = stLine[iStart];
            // The first character is always taken, even if it is not a letter, so the length is at
            // least 1.
            StringBuilder stBuilder = new StringBuilder(iCharacter.ToString());

            // Keyword has to extend until the end of a word
            for (int i = iStart + 1; i < stLine.Length; i++)
            {
                iCharacter = stLine[i];
                // Letters, digits and underscore extend a word, so "if_x" is not matched as the
                // keyword "if".
                if (!char.IsLetterOrDigit(iCharacter) && iCharacter != '_')
                {
                    break;
                }
                stBuilder.Append(iCharacter.ToString());
            }
            // Matching is case-sensitive; "If" is not a keyword.
            bIsKeyWord = keywords.Contains(stBuilder.ToString());
            return stBuilder.Length;
        }

        public bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition)
        {
            return false;
        }

        public void QueryStartQuickTip(SynEdControl syned, int position)
        {
        }
    }
}
