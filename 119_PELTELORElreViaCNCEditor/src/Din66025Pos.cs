/*
 * Holds a zero-based line and a non-negative column of a G code source position, and converts it
 * to and from a packed long position ID. The long constructor and IsValid both go through Decode,
 * which reads the layout field and unpacks the line, the column and, for LMM, a length. Where
 * IsValid returns false, the constructor throws. ToPosID and ToPosIDLM pack the other way, and the
 * LMM form clamps each field to its bit width. Ordering is by line, then column, and equality,
 * hashing and the operators all compare just those two fields.
 */
using System;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CNCEditor
{
    internal struct Din66025Pos : IComparable<Din66025Pos>, IComparable, IEquatable<Din66025Pos>
    {
        /// <summary>
        /// Both constructors keep line and column non-negative, and so does the default value (0,
        /// 0); ToString shows them one-based.
        /// </summary>
        private int m_nLine;
        private short m_sCol;

        internal Din66025Pos(long lPos)
        {
            long lLine;
            short sCol;
            int iLen;
            Enc enc;
            // Decode fails only for layout codes 2 to 7. A REGULAR line has 45 bits and can still
            // exceed int.MaxValue, and a REGULAR column is the raw high short, which may be
            // negative, hence the two checks below.
            if (!Decode(lPos, out lLine, out sCol, out iLen, out enc))
            {
                throw new ArgumentException(Strings.CNCDin66025_InvalidEncoding);
            }
            if (lLine < 0 || lLine > int.MaxValue)
            {
                throw new OverflowException(Strings.CNCDin66025_PositionLineOverflow);
            }
            if (sCol < 0)
            {
                throw new OverflowException(Strings.CNCDin66025_PositionColOverflow);
            }
            m_nLine = (int)lLine;
            m_sCol = sCol;
        }

        internal static bool IsValid(long lPos)
        {
            int iLen;
            Enc enc;
            return IsValid(lPos, out enc, out iLen);
        }

        /// <summary>
        /// Returns true exactly when the long constructor would not throw, by running the same
        /// three checks. The outputs report the layout and the LMM length, which is 0 for REGULAR
        /// and -1 for an unknown layout.
        /// </summary>
        internal static bool IsValid(long lPos, out Enc enc, out int iLen)
        {
            long lLine;
            short sCol;
            return Decode(lPos, out lLine, out sCol, out iLen, out enc) &&
                lLine >= 0 && sCol >= 0 &&
                !(lLine > int.MaxValue);
        }

        internal enum Enc
        {
            REGULAR = 0,
            LMM = 1
        }
        /// <summary>
        /// Bits 45 to 47 of the low part select the layout. REGULAR keeps the line in the low 45
        /// bits and the column in the high short. LMM packs a 28-bit line, a 10-bit column at bit
        /// 29 and a 6-bit length at bit 39.
        /// </summary>
        private static bool Decode(long lPos, out long lLine, out short sCol, out int iLen, out Enc enc)
        {
            long lLow;
            short sHigh;
            PositionHelper.SplitPosition(lPos, out lLow, out sHigh);
            // Three-bit layout code: 0 is REGULAR, 1 is LMM, and any other value is rejected.
            long nEnc = (lLow >> 45) & 0x7;
            if (nEnc == 0)
            {
                // The mask keeps all 45 bits below the mode field.
                lLine = (lLow & 0x1FFFFFFFFFFFL);
                sCol = sHigh;
                iLen = 0;
                enc = Enc.REGULAR;
                return true;
            }
            else if (nEnc == 1)
            {
                lLine = (lLow & 0xFFFFFFF);
                sCol = (short)((lLow >> 29) & 0x3FF);
                iLen = (int)((lLow >> 39) & 0x3F);
                enc = Enc.LMM;
                return true;
            }
            // On failure every output is -1 and enc is REGULAR.
            lLine = -1;
            sCol = -1;
            iLen = -1;
            enc = Enc.REGULAR;
            return false;
        }

        internal Din66025Pos(int iLine, short sCol)
        {
            if (iLine < 0)
            {
                throw new OverflowException(Strings.CNCDin66025_PositionLineOverflow);
            }
            if (sCol < 0)
            {
                throw new OverflowException(Strings.CNCDin66025_PositionColOverflow);
            }
            m_nLine = iLine;
            m_sCol = sCol;
        }

        internal int Line
        {
            get { return m_nLine; }
        }
        internal short Column
        {
            get { return m_sCol; }
        }

        internal long ToPosID()
        {
            // The line is below 2^31, so bits 45 to 47 of the low argument stay zero, which Decode
            // reads as the REGULAR layout with the column in the high short.
            return PositionHelper.CombinePosition(Line, Column);
        }

        internal long ToPosIDLM(int iLen)
        {
            long maxLine = 0xFFFFFFF;  // Maximum number of lines that can be encoded in 28 bits
            long lLine = Math.Min(maxLine, Line);
            short maxCol = 0x3FF; // Maximum number of cols that can be encoded in 10 bits
            long lCol = Math.Min(maxCol, Column);
            long iLength = Math.Max(0, Math.Min(iLen, 0x3F));
            // | 3 bits mode 001 | 6 bits length | 10 bit col | 1 bit unused | 28 bit line |
            long lLow = lLine | (lCol << 29) | (iLength << 39) | (0x1L << 45);
            return PositionHelper.CombinePosition(lLow, 0);
        }

        public override string ToString()
        {
            return string.Format(Strings.PositionText_2, Line + 1, Column + 1);
        }

        #region IComparable<Din66025Pos> Members
        public int CompareTo(Din66025Pos other)
        {
            // The line decides first and the column only breaks ties, so (2, 9) sorts before (3,
            // 0).
            if (Line > other.Line || (Line == other.Line && Column > other.Column))
            {
                return 1;
            }
            if (Line == other.Line && Column == other.Column)
            {
                return 0;
            }
            return -1;
        }
        #endregion
        
        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Null and any other type throw here, whereas Equals(object) returns false for them.
            if (!(obj is Din66025Pos))
            {
                throw new InvalidOperationException("CompareTo: not a Din66025Pos");
            }
            return CompareTo((Din66025Pos)obj);
        }
        #endregion

        #region IEquatable<Din66025Pos> Members

        public bool Equals(Din66025Pos other)
        {
            return Line == other.Line && Column == other.Column;
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (!(obj is Din66025Pos))
            {
                return false;
            }
            return Equals((Din66025Pos)obj);
        }

        public override int GetHashCode()
        {
            // Equal positions give equal hashes, since both fields are combined by XOR.
            return Line.GetHashCode() ^ Column.GetHashCode();
        }

        public static bool operator <(Din66025Pos pos1, Din66025Pos pos2)
        {
            return pos1.CompareTo(pos2) < 0;
        }
        public static bool operator >(Din66025Pos pos1, Din66025Pos pos2)
        {
            return pos1.CompareTo(pos2) > 0;
        }
        public static bool operator ==(Din66025Pos pos1, Din66025Pos pos2)
        {
            return pos1.Equals(pos2);
        }
        public static bool operator !=(Din66025Pos pos1, Din66025Pos pos2)
        {
            return !pos1.Equals(pos2);
        }
    }
}
