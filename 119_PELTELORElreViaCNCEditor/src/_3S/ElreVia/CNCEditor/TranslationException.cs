/*
 * Exception for translation failures that carries the line, column and length of the offending
 * code along with the message, optionally wrapping an inner exception.
 */
using System;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Exception caused by code translation.
    /// </summary>
    public class TranslationException : Exception
    {
        /// <summary>
        /// Without a position, line and column are -1 and length is 0.
        /// </summary>
        public TranslationException(string stMessage)
            : this(stMessage, -1, -1, 0)
        {
        }
        public TranslationException(string stMessage, int iLine, int iCol, int iLen)
            : base(stMessage)
        {
            m_iLine = iLine;
            m_iCol = iCol;
            m_iLen = iLen;
        }
        public TranslationException(string stMessage, int iLine, int iCol, int iLen, Exception innerException)
            : base(stMessage, innerException)
        {
            m_iLine = iLine;
            m_iCol = iCol;
            m_iLen = iLen;
        }

        /// <summary>
        /// Read-only; these values are set only by the constructors.
        /// </summary>
        public int Line { get { return m_iLine; } }
        public int Column { get { return m_iCol; } }
        public int Length { get { return m_iLen; } }

        int m_iLine;
        int m_iCol;
        int m_iLen;
    }
}
