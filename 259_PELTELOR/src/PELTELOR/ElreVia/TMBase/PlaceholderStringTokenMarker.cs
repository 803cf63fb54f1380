/*
 * Colours a line that may hold {name} placeholders for the editor. MarkTokens walks the line once
 * and reports a token for each tab, whitespace or plain character, a two-character token for "{{"
 * and one token for each placeholder. Each line stands alone: no context is returned and no next
 * line is requested.
 */
using System;
using System.Xml.XPath;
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
    internal class PlaceholderStringTokenMarker : AbstractTokenMarker
    {
        public override object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler,
            int nLine, string stLine, System.Drawing.Graphics graphics, out bool bNextLineRequested)
        {
            for (int i = 0; i < stLine.Length; i++)
            {
                if (stLine[i] == '\t')
                    tokenHandler.HandleToken(Token.TAB, i, 1, graphics, null);
                else if (Char.IsWhiteSpace(stLine, i))
                    tokenHandler.HandleToken(Token.WHITESPACE, i, 1, graphics, null);
                else if (stLine[i] == '{')
                {
                    // check for '{{'
                    if (i + 1 < stLine.Length && stLine[i + 1] == '{')
                    {
                        // "{{" becomes one two-character token; adding 1 here plus the loop
                        // increment moves past both braces.
                        tokenHandler.HandleToken(0, i, 2, graphics, null);
                        i += 1;
                    }
                    else
                    {
                        int nCurLength;
                        // The search starts after the opening brace. Without a closing brace the
                        // placeholder runs to the end of the line; with one it ends at the brace,
                        // e.g. "ab{x}c" at i = 2 finds 4, so the length is 3.
                        int nParaEnd = stLine.IndexOf('}', i + 1);
                        if (nParaEnd < 0)
                        {
                            nCurLength = stLine.Length - i;
                        }
                        else
                        {
                            nCurLength = nParaEnd - i + 1;
                        }
                        tokenHandler.HandleToken(1, i, nCurLength, graphics, null);
                        // Moves i onto the token's last character so the loop increment resumes
                        // just after it, e.g. at 5 in "ab{x}c".
                        i = i + nCurLength - 1;
                    }
                }
                else
                    tokenHandler.HandleToken(10, i, 1, graphics, null);
            }
            // A zero-length END token at the line length closes the line for the handler.
            tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);

            bNextLineRequested = false;
            return null;
        }
    }
}
