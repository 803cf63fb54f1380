/*
 * Colours a regular expression for the editor, one character at a time. Characters in META_CHARS
 * and backslashes get the meta style, and other characters get the regular style, with tab and
 * whitespace tokens for blanks. A character right after a backslash is always shown as regular.
 * Escape state lives only within one line: no context is returned and no next line is requested.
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
    internal class RegexTokenMarker : AbstractTokenMarker
    {
        // constants
        internal static byte REGULAR_CHAR_STYLE = 0;
        /// <summary>
        /// These two styles are the token kinds passed to HandleToken for regex text.
        /// </summary>
        internal static byte META_CHAR_STYLE = 1;
        // contains all meta characters
        internal static string META_CHARS = @"^[].${}*()\+|?<>'";

        public override object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, System.Drawing.Graphics graphics, out bool bNextLineRequested)
        {
            // Set by a backslash, this flag makes the next character regular; because it is local,
            // a backslash at the end of a line does not affect the next line.
            bool escapeChar = false;

            for (int i = 0; i < stLine.Length; i++)
            {
                char curChar = stLine[i];

                // This branch comes first, so the escaped character is regular even if it is a
                // tab, blank or meta character: in "\." the backslash is meta and the dot regular,
                // and in "\\" only the first backslash is meta.
                if (escapeChar)
                {
                    tokenHandler.HandleToken(REGULAR_CHAR_STYLE, i, 1, graphics, null);
                    escapeChar = false;
                }
                else if (curChar == '\t')
                {
                    tokenHandler.HandleToken(Token.TAB, i, 1, graphics, null);
                }
                else if (Char.IsWhiteSpace(stLine, i))
                {
                    tokenHandler.HandleToken(Token.WHITESPACE,
                        i, 1, graphics, null);
                }
                else if (curChar == '\\')
                {
                    tokenHandler.HandleToken(META_CHAR_STYLE, i, 1, graphics, null);
                    escapeChar = true;
                }
                else if (META_CHARS.Contains(curChar.ToString()))
                {
                    tokenHandler.HandleToken(META_CHAR_STYLE, i, 1, graphics, null);
                }
                else
                {
                    tokenHandler.HandleToken(REGULAR_CHAR_STYLE, i, 1, graphics, null);
                }
            }

            // A zero-length END token at the line length closes the line for the handler.
            tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);

            bNextLineRequested = false;
            return null;
        }
    }
}
