/*
 * Turns the expression that ends at the editor caret into text produced by FormattedTextProvider,
 * and writes that text back into the buffer. The attribute registers the class as a patch on
 * BeforeUserInput of the named TokenMarker type, under the shared patch id. GetIntelligentInputKey
 * walks tokens backwards from the caret to collect the key, using JudgeUpperText to follow member
 * access and balanced brackets. FormatTabKeyIntelligentInput passes that key to
 * InsertFormattedText, which swaps the key and any selection for the new text in one compound
 * edit. Every method reads the two static editor fields, so they must hold the current control and
 * editor first.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Text;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    [DiaAutoHarmonyPatch(Constants.INTELLIGENT_INPUT_PATCH_ID, "PELTELOR.ElreVia.IECTextEditor.TokenMarker", "BeforeUserInput")]
    public static partial class TokenMarker
    {
        /// <summary>
        /// Shared static state: the control whose buffer, caret, tokens and selection every method
        /// here reads or edits.
        /// </summary>
        static SynEdControl _synEdControl;
        /// <summary>
        /// Used only as the editor argument to GetFormattedTextInfo.
        /// </summary>
        static IEditor _textEditor;

        #region 变量声明
        /// <summary>
        /// Token ids compared against Token.Id. IDENTIFIER (22) is declared out of order, and 27 to
        /// 60 inclusive form the identifier sub-category range that IsIdentifier tests.
        /// </summary>
        public static readonly byte BOOLEAN = 10;
        public static readonly byte DATE = 11;
        public static readonly byte DATE_AND_TIME = 12;
        public static readonly byte DURATION = 13;
        public static readonly byte TIME_OF_DAY = 14;
        public static readonly byte DOUBLE_BYTE_STRING = 15;
        public static readonly byte SINGLE_BYTE_STRING = 16;
        public static readonly byte INTEGER = 17;
        public static readonly byte REAL = 18;
        public static readonly byte COMMENT = 19;
        public static readonly byte PRAGMA = 20;
        public static readonly byte DIRECT_VARIABLE = 21;
        public static readonly byte OPERATOR = 23;
        public static readonly byte KEYWORD = 24;
        public static readonly byte DOC_COMMENT = 25;
        public static readonly byte REGION_PRAGMA = 26;
        public static readonly byte IDENTIFIER = 22;
        public static readonly byte IDENTIFIER_SUB_CATEGORY_START = 27;
        /// <summary>
        /// GLOBAL_VAR shares 27 with IDENTIFIER_SUB_CATEGORY_START. Unnamed ids 40 to 44 and 55 to
        /// 60 still count as identifiers.
        /// </summary>
        public static readonly byte GLOBAL_VAR = 27;
        public static readonly byte STATIC_VAR = 28;
        public static readonly byte CONSTANT_VAR = 29;
        public static readonly byte LOCAL_VAR = 30;
        public static readonly byte EXTERNAL_VAR = 31;
        public static readonly byte INPUT_VAR = 32;
        public static readonly byte OUTPUT_VAR = 33;
        public static readonly byte INOUT_VAR = 34;
        public static readonly byte TEMP_VAR = 35;
        public static readonly byte PERSISTENT_VAR = 36;
        public static readonly byte RETAIN_VAR = 37;
        public static readonly byte CONFIG_VAR = 38;
        public static readonly byte ENUM_VAR = 39;
        public static readonly byte PROGRAM = 45;
        public static readonly byte FUNCTION_BLOCK = 46;
        public static readonly byte STRUCT = 47;
        public static readonly byte ENUM = 48;
        public static readonly byte UNION = 49;
        public static readonly byte INTERFACE = 50;
        public static readonly byte FUNCTION = 51;
        public static readonly byte METHOD = 52;
        public static readonly byte ACTION = 53;
        public static readonly byte PROPERTY = 54;
        public static readonly byte IDENTIFIER_SUB_CATEGORY_END = 60;
        public static readonly byte ERROR = 100;
        #endregion

        #region 智能助手的输入处理算法 （适用于变量声明区）
        /// <summary>
        /// Returns false when no key precedes the caret or nothing was inserted.
        /// </summary>
        static private bool FormatTabKeyIntelligentInput()
        {
            string sInputKey = GetIntelligentInputKey(_synEdControl);
            if (string.IsNullOrEmpty(sInputKey))
                return false;

            // The caret is the end of the key and the key's length is the span removed, so the
            // typed key is replaced; auto declaration is suppressed.
            return InsertFormattedText(sInputKey, true, _synEdControl.CaretPosition, sInputKey.Length);

        }

        private static string GetIntelligentInputKey(SynEdControl syned)
        {
            // The token that ends just before the caret; at caret 0 there is none.
            Token token = syned.CaretPosition > 0 ? syned.GetToken(syned.CaretPosition - 1) : null;


            // Nothing is collected when the caret follows a comment, whitespace, a tab or no
            // token.
            if (CheckToken(token))
                return String.Empty;
            StringBuilder sb = new StringBuilder();
            Token tokens = token;
            // Token offsets are relative to the caret line start, so this start is added when the
            // text is read.
            int lineBegin = syned.Buffer.GetLineStartOffset(syned.CaretLine);
            // paiCount counts unclosed "]" and yuanKuo counts unclosed ")", both seen while
            // walking backwards.
            int paiCount = 0;
            int yuanKuo = 0;
            // Example: for "arr[i].x" with the caret after x, the walk takes x, ".", "]" (paiCount
            // 1), i, "[" (back to 0, so it goes on) and arr. It then stops at the whitespace
            // before it, giving "arr[i].x".
            while (tokens != null)
            {
                bool loopWhileBreak = true;

                string text = syned.Buffer.GetText(lineBegin + tokens.Offset, tokens.Length);
                if (IsIdentifier(tokens.Id) || tokens.Id == KEYWORD)
                {
                    loopWhileBreak = false;

                }
                else if (tokens.Id == OPERATOR)
                {
                    string textUpper = text.ToUpperInvariant();
                    JudgeUpperText(ref paiCount, ref yuanKuo, ref textUpper, ref loopWhileBreak);

                }
                else if (paiCount > 0 || yuanKuo > 0)
                {
                    loopWhileBreak = false;
                }
                // The token that stops the walk is not added to the key.
                if (loopWhileBreak)
                {
                    break;
                }

                // Prepended because tokens are visited right to left.
                sb.Insert(0, text);
                tokens = tokens.Prev;

            }
            // Trim drops whitespace collected at either end.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Sets flag to true when the walk must stop. index1 tracks square brackets and index2
        /// tracks parentheses.
        /// </summary>
        private static void JudgeUpperText(ref int index1, ref int index2, ref string uppertext, ref bool flag)
        {
            switch (uppertext)
            {
                case ".":
                case "^":
                    {
                        flag = false;
                        break;
                    }
                case "[":
                    {
                        // An opening bracket with no pending closer drives the count to -1 and
                        // stops, so in "f(a" only "a" is collected.
                        index1--;
                        flag = index1 < 0;
                        break;
                    }
                case "]":
                    {
                        index1++;
                        flag = false;
                        break;
                    }
                case "(":
                    {
                        index2--;
                        flag = index2 < 0;
                        break;
                    }
                case ")":
                    {
                        index2++;
                        flag = false;
                        break;
                    }
                // Any other operator text ends the key.
                default:
                    {
                        flag = true;
                        break;
                    }
            }
        }


        /// <summary>
        /// True means there is nothing to complete before the caret.
        /// </summary>
        private static bool CheckToken(Token token)
        {
            bool commentFlag = token == null || token.Id == COMMENT || token.Id == DOC_COMMENT;
            bool spaceFlag = token == null
                || token.Id == Token.WHITESPACE
                || token.Id == Token.TAB;
            return commentFlag || spaceFlag;
        }

        /// <summary>
        /// Replaces removedTextLength characters ending at startPos with formatted text. It selects
        /// the provider's range, given relative to the inserted text, and leaves the caret at that
        /// range's end.
        /// </summary>
        internal static bool InsertFormattedText(string sInputKey, bool depressAutoDeclare, int startPos, int removedTextLength)
        {
            FormattedTextProvider formattedTextProvider = new FormattedTextProvider();
            // The indent is taken from the key's start column, not the caret.
            string s_IndentChars = GetIntelligentFormatIndentChars(startPos - removedTextLength);
            string insertedText = formattedTextProvider.GetFormattedTextInfo(_textEditor, sInputKey, s_IndentChars,
                                        depressAutoDeclare,
                                        out int selectedStart,
                                        out int selectedLength);

            // Returns before the compound action begins, so no unmatched EndCompoundAction runs.
            if (string.IsNullOrEmpty(insertedText))
                return false;

            try
            {
                // All removals and the insert form one compound action, which finally always
                // closes.
                _synEdControl.Buffer.BeginCompoundAction();

                // Remove current selection.
                if (_synEdControl.SelectedText != null && _synEdControl.SelectedText.Length > 0)
                {
                    // The selection is removed before the key. A selection ending at or before
                    // startPos shifts startPos left by its length; where it overlaps the key,
                    // only the part of the key left in front of it is removed below.
                    int selStart = _synEdControl.Selection[0].Start;
                    int selLength = _synEdControl.Selection[0].End - selStart;
                    _synEdControl.Buffer.Remove(selStart, selLength);
                    if (selStart + selLength <= startPos)
                    {
                        // Overlap example: startPos 20 and key length 5 put the key at 15..20.
                        // Removing selection 17..19 sets startPos to 18 and removedTextLength to
                        // 18 - 15 = 3. A selection ending at or before 15 only shifts startPos.
                        int keyStart = startPos - removedTextLength;
                        startPos -= selLength;
                        if (selStart + selLength > keyStart)
                            removedTextLength = startPos - Math.Min(selStart, keyStart);
                    }
                }

                int offset;

                // Remove intellinsence input key.
                if (removedTextLength > 0)
                {
                    // offset is the key's start after any shift, and the insert goes there.
                    offset = startPos - removedTextLength;
                    _synEdControl.Buffer.Remove(offset, removedTextLength);
                }
                else
                {
                    offset = startPos;
                }

                _synEdControl.Buffer.Insert(offset, insertedText);

                // A negative start or length from the provider leaves selection and caret
                // untouched.
                if (selectedStart >= 0 && selectedLength >= 0)
                {
                    int curPos = offset + selectedStart;
                    Selection newSel = new RangeSelection(curPos, curPos + selectedLength);
                    _synEdControl.SetSelection(newSel);
                    _synEdControl.MoveCaretPosition(curPos + selectedLength);
                }

                return true;

            }
            catch
            {
                // Any exception during the edits is reported as false.
                return false;
            }
            finally
            {
                _synEdControl.Buffer.EndCompoundAction();
            }
        }
        #endregion

        /// <summary>
        /// Returns the line text from its start up to inputPostion, with spaces and tabs kept and
        /// every other character replaced by a space. This keeps the key's column, including tab
        /// widths; for example, "\tVAR a" gives a tab followed by five spaces.
        /// </summary>
        private static string GetIntelligentFormatIndentChars(int inputPostion)
        {
            int lineIndex = _synEdControl.Buffer.FindLineByOffset(inputPostion);
            // An offset that is in no line, or that lies before its line start, gives no indent.
            if (lineIndex < 0)
                return string.Empty;

            int lineStartOffset = _synEdControl.Buffer.GetLineStartOffset(lineIndex);
            if (lineStartOffset > inputPostion)
                return string.Empty;

            string sLine = _synEdControl.Buffer.GetText(lineStartOffset, inputPostion - lineStartOffset);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sLine.Length; i++)
            {
                // format var display: non-whitespace characters replaced by ' '
                if (sLine[i] != ' ' && sLine[i] != '\t')
                {
                    sb.Append(' ');
                }
                else
                {
                    sb.Append(sLine[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// True for 22 and for 27 to 60 inclusive. For example, LOCAL_VAR (30) and PROGRAM (45)
        /// match, while KEYWORD (24) does not.
        /// </summary>
        public static bool IsIdentifier(byte tokenId)
        {
            return tokenId == IDENTIFIER || (tokenId >= IDENTIFIER_SUB_CATEGORY_START && tokenId <= IDENTIFIER_SUB_CATEGORY_END);
        }
    }
}
