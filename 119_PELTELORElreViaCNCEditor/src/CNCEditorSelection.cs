/*
 * Holds one editor selection as a read-only record of line number, selection type, source and
 * point index. Both constructors set all four values, which the properties then only expose.
 */
using System;


namespace PELTELOR.ElreVia.CNCEditor
{
    public class CNCEditorSelection : ICNCEditorSelection
    {
        #region ICNCEditorSelection Members

        public int LineNumber
        {
            get { return m_iLineNumber; }
        }

        public SelType Type
        {
            get { return m_type; }
        }

        public SelSource Source
        {
            get { return m_source; }
        }

        public int HPointIndex
        {
            get { return m_hindex; }
        }

        #endregion
        SelSource m_source;
        int m_iLineNumber = -1;
        SelType m_type = SelType.OBJECT;
        /// <summary>
        /// -1 means no point index; only the second constructor can set another value.
        /// </summary>
        int m_hindex = -1;

        public CNCEditorSelection(int iLineNumber, SelType type, SelSource source)
        {
            m_iLineNumber = iLineNumber;
            m_type = type;
            m_source = source;
            m_hindex = -1;
        }

        /// <summary>
        /// Type is always HPOINT here, with hindex naming the point.
        /// </summary>
        public CNCEditorSelection(int iLineNumber, SelSource source, int hindex)
        {
            m_iLineNumber = iLineNumber;
            m_type = SelType.HPOINT;
            m_source = source;
            m_hindex = hindex;
        }
    }
}
