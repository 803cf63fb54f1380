/*
 * Exposes the text of a CNC object whose source is a DIN 66025 object as an ITextDocument by
 * forwarding each read and edit to that source's own text document. The source and its document
 * are looked up anew on every access through the two private properties. The wrapper therefore
 * holds only the CNC object and always works on whatever document the source currently has.
 * Assigning Text is the one member routed elsewhere: it goes to the source's ASCII representation
 * instead of the document.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CNCEditor;


namespace PELTELOR.ElreVia.CNCEditor
{
    internal class DIN66025WrapperTextDocument: ITextDocument
    {
        /// <summary>
        /// The wrapped CNC object; its SourceObject is expected to be a DIN 66025 object.
        /// </summary>
        ICNCObjectI m_cnc;

        public DIN66025WrapperTextDocument(ICNCObjectI cnc)
        {
            m_cnc = cnc;
        }

        /// <summary>
        /// Hard cast on each access: if the source is not a DIN 66025 object, every member throws
        /// InvalidCastException.
        /// </summary>
        private ICNCDin66025Object SourceObject { get { return (ICNCDin66025Object)m_cnc.SourceObject; } }
        private ITextDocument SourceDoc { get { return SourceObject.TextDocument; } }

        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            SourceDoc.SetUniqueIdGenerator(idGen);
        }

        public int Length
        {
            get { return SourceDoc.Length; }
        }

        public int LineCount
        {
            get { return SourceDoc.LineCount; }
        }

        public int FindLineByOffset(int nOffset)
        {
            return SourceDoc.FindLineByOffset(nOffset);
        }

        public int GetLineStartOffset(int nLine)
        {
            return SourceDoc.GetLineStartOffset(nLine);
        }

        public int GetLineEndOffset(int nLine)
        {
            return SourceDoc.GetLineEndOffset(nLine);
        }

        public int GetLineLength(int nLine)
        {
            return SourceDoc.GetLineLength(nLine);
        }

        public string GetLineText(int nLine)
        {
            return SourceDoc.GetLineText(nLine);
        }

        public string GetText(int nOffset, int nLength)
        {
            return SourceDoc.GetText(nOffset, nLength);
        }

        public void Insert(int nOffset, string stText)
        {
            SourceDoc.Insert(nOffset, stText);
        }

        public void AppendEmptyLine(Int64 nLineId)
        {
            SourceDoc.AppendEmptyLine(nLineId);
        }

        public void Remove(int nOffset, int nLength)
        {
            SourceDoc.Remove(nOffset, nLength);
        }

        public string Text
        {
            get { return SourceDoc.Text; }
            // The setter writes the program source's ASCIIRepresentation, while the getter reads
            // SourceDoc, so the text read back after a set is whatever the source's document then
            // holds.
            set { ((ICNCProgramSource)SourceObject).ASCIIRepresentation = value; }
        }

        public Int64 GetLineId(int nLine)
        {
            return SourceDoc.GetLineId(nLine);
        }

        public int FindLineById(Int64 nLineId)
        {
            return SourceDoc.FindLineById(nLineId);
        }

        public IArchivable GetLineTag(int nLine)
        {
            return SourceDoc.GetLineTag(nLine);
        }

        public void SetLineTag(int nLine, IArchivable tag)
        {
            SourceDoc.SetLineTag(nLine, tag);
        }
    }
}
