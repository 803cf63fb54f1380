/*
 * Records one scanner token: a byte type code from the constants below, its value object, and
 * where it sits in the source as a character offset, line, column and length. GetDebugText renders
 * the token for the debugger, with fixed text for end of line, whitespace and slash, an "Error:"
 * prefix for errors, and the value otherwise.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// A token of the G code scanner
	/// </summary>
	[DebuggerDisplay("{GetDebugText()}")]
	internal class GToken
	{
		/// <summary>
		/// Type codes held in m_iType; GetDebugText has its own case only for EOL, WHITESPACE,
		/// SLASH and ERROR.
		/// </summary>
		public const byte INT = 10;
		public const byte REAL = 11;
		public const byte GADDRESS = 12;
		public const byte MADDRESS = 13;
		public const byte SLASH = 14;
		public const byte ADDRESS = 15;
		public const byte VAREXP = 16;
		public const byte COMMENT = 17;
		public const byte EOL = 18;
		public const byte STRING = 19;
		public const byte ERROR = 100;
		public const byte WHITESPACE = 253;

		public byte m_iType;
		public object m_val;
		public int m_iStartOffset;
		public int m_iLine;
		public int m_iCol;
		public int m_iLength;

		public GToken(byte iType, object val, int iStartOffset, int iLine, int iCol, int iLen)
		{
			m_iType = iType;
			m_val = val;
			m_iStartOffset = iStartOffset;
			m_iLine = iLine;
			m_iCol = iCol;
			m_iLength = iLen;
		}

		public string GetDebugText()
		{
			switch (m_iType)
			{
				case EOL:
					{
						return "EOL";
					}
				case WHITESPACE:
					{
						return "<WS>";
					}
				case SLASH:
					{
						return "/";
					}
				case ERROR:
					{
						return string.Format("Error: {0}", m_val.ToString());
					}
				default:
					{
						// Token types without their own case show their value, or the text null
						// when they have none.
						if (m_val != null)
						{
							return m_val.ToString();
						}
						return "null";
					}
			}
		}
	}
}
