// Stand-in of the host (IDE core): IObject.GetContentString and IObjectManager.GetObjectNamePath, as extension members (the stand-in's interfaces have implementers without them).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public static class ObjectContentStrings
    {
        extension(IObject obj)
        {
            /// <summary>
            /// The text of the object at the position (packed line id and offset) and length (the whole word with bWord): of a
            /// textual declaration, of a structured text implementation, or of a POU's implementation; null when it has none.
            /// </summary>
            public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
            {
                TextDocument.ITextDocument document = DocumentOf(obj);
                if (document == null)
                    return null;
                long nLineId;
                short nOffset;
                PositionHelper.SplitPosition(nPosition, out nLineId, out nOffset);
                int nLine = document.FindLineById(nLineId);
                if (nLine < 0)
                    return null;
                string stLine = document.GetLineText(nLine);
                int nStart = System.Math.Max(0, System.Math.Min(nOffset, stLine.Length));
                if (!bWord)
                {
                    // the text of the range, over as many lines as it spans
                    int nFrom = document.GetLineStartOffset(nLine) + nStart;
                    return document.GetText(nFrom, System.Math.Max(0, System.Math.Min(nLength, document.Length - nFrom)));
                }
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

        static TextDocument.ITextDocument DocumentOf(object obj)
        {
            if (obj is VarDeclObject.ITextVarDeclObject declaration)
                return declaration.TextDocument;
            if (obj is STObject.ISTImplementationObject implementation)
                return implementation.TextDocument;
            if (obj is POUObject.IPOUObject pou)
                return DocumentOf(pou.Implementation);
            if (obj is MethodObject.IPOUMethodObject method)
                return DocumentOf(method.Implementation);
            return null;
        }

        extension(IObjectManager objectManager)
        {
            /// <summary>The names of the object and of the objects above it, the topmost first.</summary>
            public string[] GetObjectNamePath(int nProjectHandle, System.Guid objectGuid)
            {
                var names = new List<string>();
                IMetaObjectStub mos = objectManager.GetMetaObjectStub(nProjectHandle, objectGuid);
                while (mos != null)
                {
                    names.Insert(0, mos.Name);
                    mos = mos.ParentObjectGuid == System.Guid.Empty ? null : objectManager.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                }
                return names.ToArray();
            }
        }
    }
}
