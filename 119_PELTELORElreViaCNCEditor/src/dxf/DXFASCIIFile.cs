/*
 * Reads an ASCII DXF stream as a lazy sequence of group code and value pairs. The constructor
 * wraps the stream in an ASCII StreamReader. GetEnumerator then reads two lines per group and
 * turns the code line into an int. DXFHelpers picks the value type from that code, and the result
 * becomes a DXFGroup tagged with the 1-based position of its code line in the stream. Conversion
 * failures surface as DXFException carrying that position, and Dispose releases both the reader
 * and the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    public class DXFException : Exception
    {
        private int m_iPos;

        public DXFException(string stMsg, int iPos)
            : base(CreateMsg(stMsg, iPos))
        {
            this.m_iPos = iPos;
        }

        public DXFException(string stMsg, int iPos, Exception innerEx)
            : base(CreateMsg(stMsg, iPos), innerEx)
        {
            this.m_iPos = iPos;
        }

        /// <summary>
        /// Appends the position to the text, e.g. "Premature end of file at position 7".
        /// </summary>
        private static string CreateMsg(string stMsg, int iPos)
        {
            return string.Format("{0} at position {1}", stMsg, iPos);
        }
    }

    public class DXFASCIIFile : IDXFStorage
    {
        private Stream m_stream;
        private StreamReader m_reader;

        public DXFASCIIFile(Stream s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("Stream is null");
            }

            this.m_stream = s;
            // If the reader cannot be created the stream is disposed here, because the caller
            // never receives an object whose Dispose would release it.
            try
            {
                this.m_reader = new StreamReader(s, Encoding.ASCII);
            }
            catch
            {
                s.Dispose();
                throw;
            }
        }

        #region IDisposable members
        public void Dispose()
        {
            m_reader.Dispose();
            m_stream.Dispose();
        }
        #endregion

        #region IEnumerable<DXFGroup> members
        /// <summary>
        /// Enumeration consumes the shared reader and never rewinds it, so a second enumeration
        /// continues from wherever the first one stopped.
        /// </summary>
        public IEnumerator<DXFGroup> GetEnumerator()
        {
            // iPos is the 1-based position of the next line to be read.
            int iPos = 1;
            while (!m_reader.EndOfStream)
            {
                //  Read group code
                string stGroupCode = m_reader.ReadLine();
                if (stGroupCode == null)
                {
                    throw new DXFException("Premature end of file", iPos);
                }
                ++iPos;

                string stGroupValue = m_reader.ReadLine();
                if (stGroupValue == null)
                {
                    // A final empty line with nothing after it is taken as a trailing newline and
                    // ends the sequence instead of raising an error.
                    if (stGroupCode == "")
                    {
                        break;
                    }
                    throw new DXFException("Premature end of file", iPos);
                }
                ++iPos;

                //  Create value
                DXFGroup dg = null;
                try
                {
                    int iGroupCode = ToGroupCode(stGroupCode);
                    IDXFValue dv = ToDXFValue(iGroupCode, stGroupValue);
                    // iPos - 2 is the position of the code line: for the first group iPos went
                    // from 1 to 3, giving 1.
                    dg = new DXFGroup(iGroupCode, dv, iPos - 2);
                }
                catch (Exception exc)
                {
                    // Format errors from either conversion are wrapped with the position just
                    // after the value line.
                    throw new DXFException("Error while reading", iPos, exc);
                }
               
                yield return dg;
            }
        }

        private static int ToGroupCode(string st)
        {
            // Trim lets padded codes such as "  10" parse; non-numeric text throws
            // FormatException, which the caller wraps.
            return Convert.ToInt32(st.Trim());
        }

        private static IDXFValue ToDXFValue(int iGroupCode, string st)
        {
            switch (DXFHelpers.GetGroupCodeType(iGroupCode))
            {
                case DXFType.INT:
                    return new DXFValueInt(Convert.ToInt32(st));
                case DXFType.FLOAT:
                    // The invariant culture makes '.' the decimal separator whatever the machine's
                    // locale; integers are parsed with the current culture.
                    return new DXFValueFloat(Convert.ToDouble(st, NumberFormatInfo.InvariantInfo));
                case DXFType.TEXT:
                    return new DXFValueText(st);
                default:
                    return new DXFValueUnknown(st);
            }
        }
        #endregion

        #region IEnumerable members
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
