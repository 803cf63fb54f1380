// Stand-in of the host (IDE core): the source a parse tree is read from of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>The text of an object's structured text (its document) that a parse tree is read from: positions are told as line id and offset.</summary>
    internal class StSource
    {
        public StSource(string stText, PELTELOR.ElreVia.TextDocument.ITextDocument document, int nProjectHandle, Guid objectGuid)
        {
            Text = stText ?? string.Empty;
            Document = document;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public string Text { get; }

        public PELTELOR.ElreVia.TextDocument.ITextDocument Document { get; }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>The position of the text at the offset (its line's id, the offset in the line, the length); null without a document.</summary>
        public ISourcePosition PositionOf(int nOffset, int nLength)
        {
            if (Document == null || nOffset < 0)
                return null;
            int nLine = Document.FindLineByOffset(nOffset);
            if (nLine < 0)
                return null;
            return new SourcePosition(ProjectHandle, ObjectGuid, Document.GetLineId(nLine), (short)(nOffset - Document.GetLineStartOffset(nLine)), (short)Math.Min(nLength, short.MaxValue));
        }
    }
}
