using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Base class of G code elements like word, sentence, message
	/// This class defines the text representation of the element and the start position within the source
	/// </summary>
    [DebuggerDisplay("{GetTextRepresentation()}")]
    public abstract class GElem
    {
        /// <summary>
        /// Get the text representation of the element
        /// </summary>
		public abstract string GetTextRepresentation();

		/// <summary>
		/// The source line number (numbers starting at 0)
		/// </summary>
        public int _iSourceLine;
        /// <summary>
        /// The start column within the line (numbers starting at 0)
        /// </summary>
		public int _iColumnNumber;
		/// <summary>
		/// The text length
		/// </summary>
		public int _iLength;
    }

	/// <summary>
	/// A G code message: syntax error or warning.
	/// </summary>
	public class GMessage : GElem, ICNCMessage
	{
		/// <summary>
		/// The error message text (localized)
		/// </summary>
		public string _stError;
		/// <summary>
		/// The text of the source line causing this error
		/// </summary>
		public string _stOrig;
		/// <summary>
		/// Severity is fixed at construction and has no setter.
		/// </summary>
		private CNCMessageSeverity _sev;


		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="stError">Error message</param>
		/// <param name="stOrig">Original source text</param>
		/// <param name="iLine">Error line</param>
		/// <param name="iCol">Error column</param>
		/// <param name="iLen">Error length</param>
		/// <param name="sev">Message type</param>
		public GMessage(string stError, string stOrig, int iLine, int iCol, int iLen, CNCMessageSeverity sev)
		{
			_iSourceLine = iLine;
			_iColumnNumber = iCol;
			_iLength = iLen;
			_stError = stError;
			_stOrig = stOrig;
			_sev = sev;
		}

		/// <summary>
		/// Get the source text of the message
		/// </summary>
		public override string GetTextRepresentation()
		{
			return _stOrig;
		}

		/// <summary>
		/// Get the message text
		/// </summary>
		public string Text
		{
			get { return _stError; }
		}

		/// <summary>
		/// Get the severity of this message
		/// </summary>
		public CNCMessageSeverity Severity
		{
			get { return _sev; }
		}

		/// <summary>
		/// Get the start position of this message
		/// </summary>
		public long Position
		{
            get
            {
                // Out-of-range values return -1 instead of throwing, because the Din66025Pos
                // constructor would throw on a negative line or a column that does not fit a
                // short.
                if (_iSourceLine >= 0 && _iColumnNumber >= 0 && _iColumnNumber <= short.MaxValue)
                {
                    return new Din66025Pos(_iSourceLine, (short)_iColumnNumber).ToPosID();
                }
                return -1;
            }
		}

        /// <summary>
        /// Get the start position of this message which is encoded as din66025 extended
        /// with length information (LM) 
        /// </summary>
        public long PositionLM
        {
            get
            {
                if (_iSourceLine >= 0 && _iColumnNumber >= 0 && _iColumnNumber <= short.MaxValue)
                {
                    // Length is clamped to 63 and the column to 1023 by ToPosIDLM, so long ranges
                    // or far columns lose precision.
                    return new Din66025Pos(_iSourceLine, (short)_iColumnNumber).ToPosIDLM(Length);
                }
                return -1;
            }
        }

		/// <summary>
		/// Returns the length of the source text the message refers to.
		/// </summary>
		public int Length
		{
			get{ return _iLength; }
		}
	}

    /// <summary>
    /// A line end which was output as N00 line number, required for plotting
    /// </summary>
    public class GCodeNL : GElem
    {
        /// <summary>Get the respresentation as text source</summary>
        public override string GetTextRepresentation()
        {
            return "\n";
        }
    }

    /// <summary>
    /// A G code comment
    /// </summary>
    public class GComment : GElem
    {
		/// <summary>The comment text</summary>
        public string _strComment = "";

        /// <summary>Get the respresentation as text source</summary>
        public override string GetTextRepresentation()
        {
            return "(" + _strComment + ")";
        }
    }

	/// <summary>
	/// A single G code word, e.g. G53 or X231.2
	/// </summary>
    public class GWord : GElem
    {
        /// <summary>
        /// _type says which boxed type _val holds. Every typed getter checks it before casting.
        /// </summary>
        private char _cAddr;
        private object _val;
        private GVType _type;

        /// <summary>Create an empty word</summary>
        public GWord()
        {
            _cAddr = ' ';
            // A new word is an INT with value 0 and a blank address.
            _val = (int)0;
            _type = GVType.INT;
        }

        /// <summary>Copy c'tor</summary>
        /// <param name="w"></param>
        public GWord(GWord w)
        {
            _iSourceLine = w._iSourceLine;
            _iColumnNumber = w._iColumnNumber;
            _iLength = w._iLength;
            _cAddr = w.Address;
            // The value object is shared, not cloned, so a STRING word refers to the same Pair
            // instance as the source word.
            _val = w._val;
            _type = w._type;
        }

        /// <summary>Create a floating point number</summary>
        /// <param name="cAddr">The address character</param>
        /// <param name="dValue">The value</param>
        public GWord(char cAddr, double dValue)
        {
            _cAddr = cAddr;
            _val = dValue;
            _type = GVType.REAL;
        }

        /// <summary>Create an integer</summary>
        /// <param name="cAddr">The address character</param>
        /// <param name="iValue">The value</param>
        public GWord(char cAddr, int iValue)
        {
            _cAddr = cAddr;
            _val = iValue;
            _type = GVType.INT;
        }

        /// <summary>Create a variable substitution expression ("$xx$")</summary>
        /// <param name="cAddr">The address character</param>
        /// <param name="strVarExp">The value</param>
        public GWord(char cAddr, string strVarExp)
        {
            if (strVarExp == null)
            {
                throw new ArgumentNullException("strVarExp is null");
            }

            _cAddr = cAddr;
            _val = strVarExp;
            _type = GVType.VAREXP;
        }

        /// <summary>Create a string constant ("'xx'")</summary>
        /// <param name="cAddr">The address character</param>
        /// <param name="StringInfo">The containing text string and the text offset</param>
        public GWord(char cAddr, Pair<string, int> StringInfo)
        {
            _cAddr = cAddr;
            _val = StringInfo;
            _type = GVType.STRING;
        }

        /// <summary>Get/set the address char</summary>
        public char Address
        {
            get { return _cAddr; }
            set { _cAddr = value; }
        }

        /// <summary>Get/set the value as floating point number (REAL)</summary>
        public double DoubleValue
        {
            get
            {
                if (_type == GVType.REAL)
                {
                    // Reading a value of another type throws instead of converting. Use GetDValue
                    // or GetIValue for numeric conversion.
                    return (double)_val;
                }
                throw new InvalidCastException(Strings.Dec_TypeMismatch);
            }
            set
            {
                _val = value;
                _type = GVType.REAL;
            }
        }

        /// <summary>Get/set the value as integer (INT)</summary>
        public int IntValue
        {
            get
            {
                if (_type == GVType.INT)
                {
                    return (int)_val;
                }
                throw new InvalidCastException(Strings.Dec_TypeMismatch);
            }
            set
            {
                _val = value;
                _type = GVType.INT;
            }
        }

		/// <summary>Get/set the variable expression (VAREXP)</summary>
        public string VarExp
        {
            get
            {
                if (_type == GVType.VAREXP)
                {
                    return (string)_val;
                }
                throw new InvalidCastException(Strings.Dec_TypeMismatch);
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("VarExp is null");
                }
                _val = value;
                _type = GVType.VAREXP;
            }
        }

        /// <summary>Get/set the string value (STRING)</summary>
        public string String
        {
            get
            {
                if (_type == GVType.STRING)
                {
                    return ((Pair<string, int>)_val).first;
                }
                throw new InvalidCastException(Strings.Dec_TypeMismatch);
            }
        }

		/// <summary>Get the offset of the string within the word (STRING)</summary>
        public int StringPos
        {
            get
            {
                if (_type == GVType.STRING)
                {
                    return ((Pair<string, int>)_val).second;
                }
                throw new InvalidCastException(Strings.Dec_TypeMismatch);
            }
        }

        /// <summary>Get the type of this word</summary>
        public GVType Type
        {
            get { return _type; }
        }

        /// <summary>Get the respresentation as text source</summary>
        public override string GetTextRepresentation()
        {
            StringBuilder sb = new StringBuilder(20);
            // A negative N value is written with a leading '/'. The sign is carried in the value,
            // not in a separate flag.
            if (Address == 'N' && GetIValue(this) < 0)
            {
                sb.Append('/');
            }
            sb.Append(CharRep(Address));
            switch (_type)
            {
                case (GVType.INT):
                    {
                        int iVal = (int)_val;
                        string strFormat = "D";
                        if (Address == 'N')
                        {
                            // N words print the sentence number from GHelpers padded to three
                            // digits, so N5 becomes "N005". G words are padded to two digits, so
                            // G1 becomes "G01".
                            iVal = GHelpers.ReadSentenceNumber(this);
                            strFormat = "D03";
                        }
                        else if (Address == 'G')
                        {
                            strFormat = "D02";
                        }
                        sb.Append(iVal.ToString(strFormat, NumberFormatInfo.InvariantInfo));
                        break;
                    }
                case (GVType.REAL):
                    {
                        // The "R" format gives a text that parses back to the same double, and
                        // InvariantInfo always uses '.' as the separator whatever the UI culture.
                        sb.Append(((double)_val).ToString("R", NumberFormatInfo.InvariantInfo));
                        break;
                    }
                case (GVType.VAREXP):
                    {
                        sb.Append("$" + ToASCII((string)_val) + "$");
                        break;
                    }
                case (GVType.STRING):
                    {
                        sb.Append("'" + ToASCII(String) + "'");
                        break;
                    }
                default:
                    {
                        Trace.Fail("Not implemented");
                        break;
                    }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Convert the argument form unicode string to a string with
        /// ASCII (1-byte) character encoding
        /// </summary>
		public static string ToASCII(string st)
        {
            // Any character that has no ASCII code is replaced by the encoder's fallback
            // character. The result is therefore not always equal to the input.
            byte[] buf = System.Text.Encoding.ASCII.GetBytes(st);
            return System.Text.Encoding.ASCII.GetString(buf);
        }

        private static int ToInt(double d)
        {
            // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
            double dRounded = Math.Round(d);
            // The range is checked after rounding, because a direct cast of an out-of-range double
            // would not throw in an unchecked context.
            if (dRounded < int.MinValue || dRounded > int.MaxValue)
            {
                throw new OverflowException(Strings.Dec_IntOverflow);
            }
            return (int)dRounded;
        }

        /// <summary>Get the numeric value of the argument as an integer</summary>
        /// <param name="gcw">The word</param>
        public static int GetIValue(GWord gcw)
        {
            switch (gcw.Type)
            {
                case GVType.INT:
                    {
                        return gcw.IntValue;
                    }
                case GVType.REAL:
                    {
                        return ToInt(gcw.DoubleValue);
                    }
                // Variable expressions and strings have no numeric value.
                case GVType.VAREXP:
                case GVType.STRING:
                    {
                        throw new ArgumentException("Not supported");
                    }
                default:
                    {
                        Trace.Fail("Not implemented");
                        return 0;
                    }
            }
        }

        /// <summary>
        /// Get the numeric value of the argument as floating point type
        /// </summary>
        /// <param name="gcw">The word</param>
        public static double GetDValue(GWord gcw)
        {
            switch (gcw.Type)
            {
                case GVType.INT:
                    {
                        return (double)gcw.IntValue;
                    }
                case GVType.REAL:
                    {
                        return gcw.DoubleValue;
                    }
                case GVType.VAREXP:
                case GVType.STRING:
                    {
                        throw new ArgumentException("Not supported");
                    }
                default:
                    {
                        Trace.Fail("Not implemented");
                        return 0.0;
                    }
            }
        }

		/// <summary>
		/// Convert a text representation of a character to an ASCII coded char
		/// </summary>
		/// <param name="cAddr">The text representation of the char: a simple character, "F0", "P0" or "E0"</param>
		/// <returns>The ASCII coded char</returns>
		public static string CharRep(char cAddr)
		{
			// Characters up to 'Z' are written as they are. Codes above 'Z' stand for
			// two-character addresses.
			if (cAddr <= 'Z')
			{
				return cAddr.ToString();
			}
			int iLowEnd = 165;
            char[] letter = { 'F', '0' };
			// The boundaries 204 and 230 split the extended range into P, E and F. The digit is
			// the code minus the base: for example, 113 + '3' (51) = 164, which is written as
			// "P3". This inverts AddrChar.
			if (cAddr < 204)
			{
				iLowEnd = 113;
				letter[0] = 'P';
			}
			else if (cAddr < 230)
			{
				iLowEnd = 139;
				letter[0] = 'E';
			}
            // The result is a digit only for codes produced by AddrChar with a digit. Other codes
            // above 'Z' give other characters.
            letter[1] = (char)(cAddr - iLowEnd); 
			return new string(letter);
		}

		/// <summary>
		/// Convert a text representation of a character from converted from AddrChar:
		/// F, P, E are converted to char codes 165, 113, 139 respectively
		/// This code converts this text back to a char.
		/// </summary>
		/// <param name="stAddrText">The text to convert: a simple character or one of "F0", "P0", "E0" where 0 stands for a digit</param>
		public static char AddrChar(string stAddrText)
		{
			// Each single character maps to itself. Any other length, or an unknown first letter,
			// returns '_'. A null input throws on Length.
			if (stAddrText.Length == 1)
			{
				return stAddrText[0];
			}
			if (stAddrText.Length == 2)
			{
				int iHigh = 0;
				if (stAddrText[0] == 'P')
				{
					iHigh = 113;
				}
				else if (stAddrText[0] == 'E')
				{
					iHigh = 139;
				}
				else if (stAddrText[0] == 'F')
				{
					iHigh = 165;
				}
				else
				{
					return '_';
				}
				// The second character is not checked to be a digit. For example, "E7" gives 139 +
				// 55 = 194.
				return (char)(iHigh + stAddrText[1]);
			}
			return '_';
		}
	}

	/// <summary>
	/// A G code attribute: the words of a line together with the coordinate modes and displacement
	/// </summary>
	public class GAttribute
	{
		private int m_lineNumber;
		private GMode m_xyzMode;
		private GMode m_ijkMode;
		private PosInfo m_vDisplCS;
		private List<GElem> m_words;

		/// <summary>C'tor</summary>
		/// <param name="lineNum">The line number</param>
		/// <param name="xyzMode">The mode of the X, Y, Z coordinates</param>
		/// <param name="ijkMode">The mode of the I, J, K coordinates</param>
		/// <param name="vDisplacementCS">The displacement of the coordinate system</param>
		/// <param name="words">The G code elements</param>
		public GAttribute(int lineNum, GMode xyzMode, GMode ijkMode, PosInfo vDisplacementCS, List<GElem> words)
		{
			m_lineNumber = lineNum;
			m_xyzMode = xyzMode;
			m_ijkMode = ijkMode;
			m_vDisplCS = vDisplacementCS;
			// The list is stored, not copied, so changes made by the caller remain visible through
			// Words.
			m_words = words;
		}

		/// <summary>Get the line number</summary>
		public int LineNumber
		{
			get { return m_lineNumber; }
		}

		/// <summary>Get the mode of the X, Y, Z coordinates</summary>
		public GMode XYZMode
		{
			get { return m_xyzMode; }
		}

		/// <summary>Get the mode of the I, J, K coordinates</summary>
		public GMode IJKMode
		{
			get { return m_ijkMode; }
		}

		/// <summary>Get the displacement of the coordinate system</summary>
		public PosInfo DisplacementCS
		{
			get { return m_vDisplCS; }
		}

		/// <summary>Get the G code elements</summary>
		public List<GElem> Words
		{
			get { return m_words; }
		}
	}
}
