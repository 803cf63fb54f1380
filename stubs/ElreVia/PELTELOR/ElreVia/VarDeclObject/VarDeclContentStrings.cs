// Stand-in of the host (IDE core): IVarDeclObject.GetContentString, as an extension member (the stand-in's interface has implementers without it).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The text of a textual declaration at a position (packed line id and offset).</summary>
    public static class VarDeclContentStrings
    {
        extension(IVarDeclObject declaration)
        {
            /// <summary>
            /// The text at the position and length; with bWord, the whole word (identifier) at the position, and the
            /// position and length are set to it. Null when the declaration is no text or the position names no line.
            /// </summary>
            public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
            {
                var text = declaration as ITextVarDeclObject;
                if (text == null || text.TextDocument == null)
                    return null;
                long nLineId;
                short nOffset;
                PositionHelper.SplitPosition(nPosition, out nLineId, out nOffset);
                int nLine = text.TextDocument.FindLineById(nLineId);
                if (nLine < 0)
                    return null;
                string stLine = text.TextDocument.GetLineText(nLine);
                int nStart = System.Math.Max(0, System.Math.Min(nOffset, stLine.Length));
                if (!bWord)
                    return stLine.Substring(nStart, System.Math.Max(0, System.Math.Min(nLength, stLine.Length - nStart)));
                int nEnd = nStart;
                while (nStart > 0 && (char.IsLetterOrDigit(stLine[nStart - 1]) || stLine[nStart - 1] == '_'))
                    nStart--;
                while (nEnd < stLine.Length && (char.IsLetterOrDigit(stLine[nEnd]) || stLine[nEnd] == '_'))
                    nEnd++;
                nPosition = PositionHelper.CombinePosition(nLineId, (short)nStart);
                nLength = nEnd - nStart;
                return stLine.Substring(nStart, nLength);
            }
        }
    }
}
