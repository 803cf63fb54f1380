/*
 * Presents the G-code generated from a CNC table object as an ITextDocument for use in a diff. The
 * constructor converts the table to G-code once, through CNCObjectComparer.GetTableGCode. The
 * result goes into a private document with its own ID generator, and every read and edit then
 * forwards to that copy, so later changes to the table are not seen here. Setting Text also writes
 * back to the table when the object's meta object exists and is marked for modification. In that
 * case the new G-code is parsed into a geometry queue and the table is rebuilt from it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// this is a wrapper "Text document" which wraps the output of a cnc-table-object for use in diff
    /// </summary>
    class TableWrapperTextDocument : ITextDocument
    {
        /// <summary>
        /// Exposes DefaultUniqueIdGenerator through the Core.Objects IUniqueIdGenerator interface,
        /// each explicit member calling the matching base method, so the private document gets a
        /// generator of its own.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator
        {
            public LocalUniqueIdGenerator() { }
            void IUniqueIdGenerator.Reset() { base.Reset(); }
            Int64 IUniqueIdGenerator.GetNext(bool b) { return base.GetNext(b); }
            void IUniqueIdGenerator.Use(Int64 n) { base.Use(n); }
            bool IUniqueIdGenerator.IsUsed(Int64 n) { return base.IsUsed(n); }
            void IUniqueIdGenerator.RestoreFromString(string st) { base.RestoreFromString(st); }
            string IUniqueIdGenerator.StoreToString() { return base.StoreToString(); }
        }

        /// <summary>
        /// the wrapped cnc object
        /// </summary>
        ICNCObjectI m_cnc;
        /// <summary>
        /// Private document holding the generated G-code; every member except the Text setter acts
        /// only on it.
        /// </summary>
        ITextDocument m_tdoc;

        public TableWrapperTextDocument(ICNCObjectI cnc)
        {
            m_cnc = cnc;
            LocalUniqueIdGenerator idGen = new LocalUniqueIdGenerator();
            // A fresh generator per wrapper keeps the line IDs of this document independent of any
            // other document.
            m_tdoc = MiscHelpers.CreateTextDocument(idGen);

            // Filled once here; Insert, Remove, AppendEmptyLine and SetLineTag change only this
            // copy and never touch the table.
            m_tdoc.Text = CNCObjectComparer.GetTableGCode((ICNCTableObject)m_cnc.SourceObject);
        }

        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            // Replaces the generator of the private document only; nothing on the table changes.
            m_tdoc.SetUniqueIdGenerator(idGen);
        }

        public int Length
        {
            get { return m_tdoc.Length; }
        }

        public int LineCount
        {
            get { return m_tdoc.LineCount; }
        }

        public int FindLineByOffset(int nOffset)
        {
            return m_tdoc.FindLineByOffset(nOffset);
        }

        public int GetLineStartOffset(int nLine)
        {
            return m_tdoc.GetLineStartOffset(nLine);
        }

        public int GetLineEndOffset(int nLine)
        {
            return m_tdoc.GetLineEndOffset(nLine);
        }

        public int GetLineLength(int nLine)
        {
            return m_tdoc.GetLineLength(nLine);
        }

        public string GetLineText(int nLine)
        {
            return m_tdoc.GetLineText(nLine);
        }

        public string GetText(int nOffset, int nLength)
        {
            return m_tdoc.GetText(nOffset, nLength);
        }

        public void Insert(int nOffset, string stText)
        {
            m_tdoc.Insert(nOffset, stText);
        }

        public void AppendEmptyLine(Int64 nLineId)
        {
            m_tdoc.AppendEmptyLine(nLineId);
        }

        public void Remove(int nOffset, int nLength)
        {
            m_tdoc.Remove(nOffset, nLength);
        }

        public string Text
        {
            get { return m_tdoc.Text; }
            set {
                // The private document takes the new text first, whether or not the table is
                // rebuilt below.
                m_tdoc.Text = value;
                // The write-back happens only with a meta object whose IsToModify is set;
                // otherwise only the private document changes and the table keeps its content.
                if (null != ((IObject)m_cnc).MetaObject
                        && ((IObject)m_cnc).MetaObject.IsToModify) {
                    ICNCProperty cncMetaObject = CNCProperty.GetCNCPropertyToRead(((IObject)m_cnc).MetaObject);
                    ICNCSettings cncSettings = m_cnc.Settings;
                    // QueueFromGCode fills these lists and values; the rebuild below reads only
                    // geoInfoList.
                    List<IGeoInfo> geoInfoList = new List<IGeoInfo>();
                    List<GAttribute> attrList = new List<GAttribute>();
                    List<GMessage> messageList = new List<GMessage>();
                    IList<GVarRef> varRefList = new List<GVarRef>();
                    Set<int> commentRange = new Set<int>();
                    DecoderState state = new DecoderState();
                    int gcodeOffset;
                    // Parses the new text, using the meta object's CNC property and the object's
                    // settings, into the geometry queue in geoInfoList.
                    CNCDin66025Object.QueueFromGCode(
                        value, cncMetaObject, cncSettings,
                        ref geoInfoList, attrList, messageList, out varRefList,
                        out commentRange, out state, out gcodeOffset);
                    // When parsing or rebuilding throws, the exception is passed to the caller. The
                    // document keeps the new text while the table keeps its previous content.
                    m_cnc.SourceObject.BuildFromQueue(geoInfoList);
                }
            }
        }

        public Int64 GetLineId(int nLine)
        {
            return m_tdoc.GetLineId(nLine);
        }

        public int FindLineById(Int64 nLineId)
        {
            return m_tdoc.FindLineById(nLineId);
        }

        public IArchivable GetLineTag(int nLine)
        {
            return m_tdoc.GetLineTag(nLine);
        }

        public void SetLineTag(int nLine, IArchivable tag)
        {
            m_tdoc.SetLineTag(nLine, tag);
        }
    }
}
