/*
 * Emulates C-style printf formatting in .NET. The format string is parsed once, with a regular
 * expression, into an ordered list of tokens: literal text, %s string tokens, and tokens for the
 * other conversions, each of which builds its own nested Formatter. Printf walks the tokens in
 * order. Each token that needs an argument gets either the next sequential argument or the one
 * picked by an explicit n$ index, and the returned texts are concatenated. Numbers are first
 * rendered with String.Format under the invariant culture; sign, padding and the alternate 0x/0
 * prefixes are then applied by hand.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Utilities
{
	public class PrintFImplementation
	{
		private IEnumerable<IPrintFFormatStringToken> _tokens;

		/// <summary>
		/// Parsing happens once here, so every Printf call reuses the same token list. A null
		/// format string is rejected; an empty one yields no tokens, and Printf then returns an
		/// empty string.
		/// </summary>
		public PrintFImplementation(string stFormatString)
		{
			if (stFormatString == null)
			{
				throw new ArgumentNullException("stFormatString");
			}

			PrintFParser fps = new PrintFParser(stFormatString);
			_tokens = fps.GetTokens();
		}

		/// <summary>
		/// When args is null, argument-requiring tokens receive null instead of an argument; %s
		/// then yields "&lt;null&gt;".
		/// </summary>
		public string Printf(params object[] args)
		{
			StringBuilder sb = new StringBuilder();

			// Counts only implicitly consumed arguments. Tokens with an explicit index do not
			// advance it, so "%2$d %d" takes args[1] and then args[0].
			int iArgIndex = 0;
			//walk through all formatting tokens and exec the formatting
			foreach (IPrintFFormatStringToken token in _tokens)
			{
				// Stays null for literal tokens, which ignore it.
				object arg = null;
				//see if we need to handle the next argument
				if (token.RequiresArgument && args != null)
				{
					//pass the next argument to the token
					if (iArgIndex >= args.Length)
					{
						// Reached when more sequential arguments are needed than were passed, e.g.
						// "%d %d" with a single argument fails on the second %d.
						throw new ArgumentException("Too less arguments passed for Printf", "args");
					}

					int iIndex;
					// -1 from the parser means the specifier had no n$ prefix.
					if (token.ExplicitArgumentIndex < 0)
					{
						iIndex = iArgIndex;
						iArgIndex++;
					}
					else
					{
						iIndex = token.ExplicitArgumentIndex;
					}
					arg = args[iIndex];
				}

				//replace the token with text and store it into the result stringbuffer
				sb.Append(token.GetReplacedText(arg));
			}

			return sb.ToString();
		}
	}

	/// <summary>
	/// Stores the format string only; all splitting happens in GetTokens, which builds a new list
	/// on each call.
	/// </summary>
	internal class PrintFParser
	{
		private string _stFormatString;

		public PrintFParser(string stFormatString)
		{
			if (stFormatString == null)
			{
				throw new ArgumentNullException("stFormatString");
			}

			_stFormatString = stFormatString;
		}

		public IEnumerable<IPrintFFormatStringToken> GetTokens()
		{
			List<IPrintFFormatStringToken> arrTokens = new List<IPrintFFormatStringToken>();

			//search for '%' characters and format-specifier sequence
			int iTextLen = _stFormatString.Length;

			//first get all format specifiers
			Regex r = new Regex(@"(%%)|(?:\%(\d*\$)?([\'\#\-\+ ]*)(\d*)(?:\.(\d+))?([hl])?([dioxXucsfeEgG]))");
			// Group 1 is a literal %%. Otherwise group 2 is an optional n$ argument index, group 3
			// the flag characters ' # - + and space, group 4 the width digits, group 5 the
			// precision digits after a dot, group 6 an h or l modifier and group 7 the conversion
			// letter. A % that fits none of this, such as "%q", stays inside the surrounding
			// literal text.
			Match m = r.Match(_stFormatString);

			//index to next format string char (e.g. found '%', just before the format sequence)
			int iNextLitteralChar = 0;
			// Ends up as the end of the last specifier, so any text after it becomes a trailing
			// literal token.
			int iLastMatchEnd = 0;

			// For "a%db", the match "%d" at index 1 first emits the literal "a" (index 0 up to 1),
			// then the %d token, and moves iNextLitteralChar to 3; after the loop, "b" from index
			// 3 is appended.
			while (m.Success)
			{
				iLastMatchEnd = m.Index + m.Length;

				//check if a litteral substring text is between the specifiers
				if (m.Index > iNextLitteralChar)
				{
					//found text between format-specifiers (= simple string)
					arrTokens.Add(new PrintFSimpleStringToken(_stFormatString.Substring(iNextLitteralChar, m.Index - iNextLitteralChar)));
				}

				//update the index of the next substring to be found
				iNextLitteralChar = m.Index + m.Length;

				//analyze match
				arrTokens.Add(AnalyzeFormatSpecifier(m));

				m = m.NextMatch();
			}

			// With no specifiers at all, the whole format string becomes one literal token here.
			if (iLastMatchEnd < iTextLen)
			{
				//there is a simple string tokens at the end after last specifier
				arrTokens.Add(new PrintFSimpleStringToken(_stFormatString.Substring(iLastMatchEnd)));
			}

			return arrTokens;
		}

		/// <summary>
		/// Turns one regex match into a token: %% becomes a literal percent sign, s becomes a
		/// string token, and every other conversion letter becomes a PrintFFormatReplaceToken whose
		/// constructor picks the formatter.
		/// </summary>
		private IPrintFFormatStringToken AnalyzeFormatSpecifier(Match formatSpecifierMatch)
		{
			if (formatSpecifierMatch.Groups[1].Length > 0)
			{
				//this case is a pair of % = '%' -- in fact is a SimpleText token
				return new PrintFSimpleStringToken("%");
			}

			// Each helper returns int.MinValue (or -1 for the index) when its group is empty. The
			// width helper may add or clear ZeroPadding in flags and reads Left2Right, so it must
			// run after AnalyzeFlags.
			int iExplicitArgumentIndex = AnalyzeArgumentIndex(formatSpecifierMatch.Groups[2]);
			PrintFFlags flags = AnalyzeFlags(formatSpecifierMatch.Groups[3]);
			int iFieldLength = AnalyzeFieldLengthAndPadding(formatSpecifierMatch.Groups[4], ref flags);
			int iPrecision = AnalyzePrecision(formatSpecifierMatch.Groups[5]);
			PrintFShortLongIndicator enumShortLong = AnalyzeShortLongIndicator(formatSpecifierMatch.Groups[6]);
			char cFormatSpec = AnalyzeFormatSpecifier(formatSpecifierMatch.Groups[7]);

			// The default precision can only be filled in once the conversion letter is known.
			iPrecision = AdaptPrecisionToFormatSpec(iPrecision, cFormatSpec);

			switch (cFormatSpec)
			{
				case 's':
					//special token!
					return new PrintFStringReplaceToken(iFieldLength, iPrecision, flags, iExplicitArgumentIndex);
				case '%':
					//Jeah, %% = '%'-Character literal!
					return new PrintFSimpleStringToken("%");
				default:
					return new PrintFFormatReplaceToken(cFormatSpec, iFieldLength, iPrecision, flags, enumShortLong, iExplicitArgumentIndex);
			}
		}

		/// <summary>
		/// Group 2 holds the digits plus the trailing '$'. The '$' is cut off and the 1-based
		/// printf number is made 0-based, so "3$" gives 2.
		/// </summary>
		private int AnalyzeArgumentIndex(Group gIndex)
		{
			if ((gIndex != null) && (gIndex.Value.Length > 0))
			{
				//e.g. %3$d >> we need only "3"
				return Convert.ToInt32(gIndex.Value.Substring(0, gIndex.Value.Length - 1)) - 1; //printf uses 1-based indizes !
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Applies only when no precision was written. s, c, x, X and o keep int.MinValue; d, i, u,
		/// f, e, E, g and G get 6. The d, i and u formatters are later created with int.MinValue
		/// precision regardless.
		/// </summary>
		private int AdaptPrecisionToFormatSpec(int iPrecision, char cFormatSpec)
		{
			//C printf predefines 6 as standard precisions
			if ((iPrecision == int.MinValue)
				&& (cFormatSpec != 's')
				&& (cFormatSpec != 'c')
				&& (Char.ToUpper(cFormatSpec) != 'X')
				&& (cFormatSpec != 'o'))
			{
				iPrecision = 6;
			}

			return iPrecision;
		}

		/// <summary>
		/// The regex always captures a letter in group 7 whenever group 1 is empty, so the '\0'
		/// fallback marks only an empty group.
		/// </summary>
		private char AnalyzeFormatSpecifier(Group gFormatSpec)
		{
			char cFormatSpec = '\0';
			if ((gFormatSpec != null) && (gFormatSpec.Value.Length > 0))
			{
				cFormatSpec = gFormatSpec.Value[0];
			}

			return cFormatSpec;
		}

		/// <summary>
		/// The regex admits only h and l in group 6, so these two cases cover every captured value.
		/// </summary>
		private PrintFShortLongIndicator AnalyzeShortLongIndicator(Group gShortLong)
		{
			PrintFShortLongIndicator shortlong = PrintFShortLongIndicator.None;
			if ((gShortLong != null) && (gShortLong.Value.Length > 0))
			{
				if (gShortLong.Value[0] == 'h')
				{
					shortlong = PrintFShortLongIndicator.Short;
				}
				else if (gShortLong.Value[0] == 'l')
				{
					shortlong = PrintFShortLongIndicator.Long;
				}
			}

			return shortlong;
		}

		/// <summary>
		/// int.MinValue marks "not given"; "%.3f" gives 3. The regex needs at least one digit after
		/// the dot, so "%.f" is not a specifier at all.
		/// </summary>
		private int AnalyzePrecision(Group gPrecision)
		{
			if ((gPrecision != null) && (gPrecision.Value.Length > 0))
			{
				return Convert.ToInt32(gPrecision.Value);
			}
			else
			{
				return int.MinValue;
			}
		}

		/// <summary>
		/// A width of 0 counts as no width. A leading '0' in the digits sets ZeroPadding: "%012f"
		/// gives width 12 with zero padding, while "%0d" only sets the flag. The '-' flag then
		/// clears ZeroPadding, so "%-05d" pads with spaces on the right.
		/// </summary>
		private int AnalyzeFieldLengthAndPadding(Group gWidth, ref PrintFFlags flags)
		{
			int iWidth = int.MinValue;
			if ((gWidth != null) && (gWidth.Length > 0))
			{
				iWidth = Convert.ToInt32(gWidth.Value);
				if (iWidth == 0)
				{
					//make min default
					iWidth = int.MinValue;
				}

				if (gWidth.Value[0] == '0')
				{
					//set zero padding flag if width begins with 0 (e.g. "%012f")
					flags |= PrintFFlags.ZeroPadding;
				}
			}

			if ((flags & PrintFFlags.ZeroPadding) != 0)
			{
				if ((flags & PrintFFlags.Left2Right) != 0)
				{
					//if left-aligned-flag is set, zero-pad is ignored!
					flags &= ~PrintFFlags.ZeroPadding;
				}
			}

			return iWidth;
		}

		/// <summary>
		/// Order and repetition of the flag characters do not matter; each present character sets
		/// its bit once. With both '+' and ' ', as in "% +d", only PositiveSign survives.
		/// </summary>
		private PrintFFlags AnalyzeFlags(Group gFlags)
		{
			if ((gFlags == null) || (gFlags.Value.Length == 0))
			{
				return PrintFFlags.None;
			}

			PrintFFlags flags = PrintFFlags.None;
			string stFlags = gFlags.Value;
			if (stFlags.IndexOf('#') >= 0)
			{
				flags |= PrintFFlags.Alternate;
			}
			if (stFlags.IndexOf('-') >= 0)
			{
				flags |= PrintFFlags.Left2Right;
			}
			if (stFlags.IndexOf('+') >= 0)
			{
				flags |= PrintFFlags.PositiveSign;
			}
			if (stFlags.IndexOf(' ') >= 0)
			{
				flags |= PrintFFlags.PositiveSpace;
			}
			if (stFlags.IndexOf('\'') >= 0)
			{
				flags |= PrintFFlags.GroupThousands;
			}

			if ((flags & PrintFFlags.PositiveSign) == PrintFFlags.PositiveSign)
			{
				//both PositiveSign+Space -> Space is ignored!
				flags &= ~PrintFFlags.PositiveSpace;
			}

			return flags;
		}
	}

	//base class for a token that does not require a format argument
	internal abstract class PrintFNoArgumentFormatStringTokenBase : IPrintFFormatStringToken
	{
		#region IPrintFFormatStringToken Members

		/// <summary>
		/// Printf neither consumes nor passes an argument for these tokens.
		/// </summary>
		public bool RequiresArgument
		{
			get
			{
				return false;
			}
		}

		public int ExplicitArgumentIndex
		{
			get
			{
				return -1;
			}
		}

		public abstract string GetReplacedText(object arg);

		#endregion
	}

	//base class for a token that requires a format argument
	internal abstract class PrintFArgumentFormatStringTokenBase : IPrintFFormatStringToken
	{
		/// <summary>
		/// 0-based argument index, or -1 when the specifier had no n$ prefix; Printf reads it
		/// through ExplicitArgumentIndex.
		/// </summary>
		public int _iExplicitIndex;

		protected PrintFArgumentFormatStringTokenBase(int iExplicitIndex)
		{
			_iExplicitIndex = iExplicitIndex;
		}

		#region IPrintFFormatStringToken Members

		public bool RequiresArgument
		{
			get
			{
				return true;
			}
		}

		public int ExplicitArgumentIndex
		{
			get
			{
				return _iExplicitIndex;
			}
		}

		public abstract string GetReplacedText(object arg);

		#endregion
	}

	/// <summary>
	/// Handles every conversion except s and %%. The constructor turns the parsed width, precision
	/// and flags into one Formatter, and GetReplacedText forwards the argument to it.
	/// </summary>
	internal class PrintFFormatReplaceToken : PrintFArgumentFormatStringTokenBase
	{
		private char _cFormat;
		private int _iFieldWidth;
		private int _iPrecision;
		private PrintFFlags _flags;
		private PrintFShortLongIndicator _shortLongIndicator;
		private Formatter _formatter;

		public PrintFFormatReplaceToken(char cFormatSpec, int iFieldWidth, int iPrecision, PrintFFlags flags, PrintFShortLongIndicator shortLongIndicator, int iExplicitIndex)
			: base(iExplicitIndex)
			{
			_cFormat = cFormatSpec;
			_iFieldWidth = iFieldWidth;
			_iPrecision = iPrecision;
			_flags = flags;
			_shortLongIndicator = shortLongIndicator;

			// Built once at parse time and reused by every Printf call.
			_formatter = CreateFormatter();
			Debug.Assert(_formatter != null);

		}

		private Formatter CreateFormatter()
		{
			switch (_cFormat)
			{
				// Integer conversions get int.MinValue precision, so the decimal formatter renders
				// "d0" or "n0" whatever precision was written.
				case 'd':
				case 'i':
					return new DecimalNumberFormatter(IntegralFormat, Alternate, _iFieldWidth, int.MinValue, Left2Right,
													  ((_flags & PrintFFlags.PositiveSign) != 0),
													  ((_flags & PrintFFlags.PositiveSpace) != 0),
													  PaddingChar);
				case 'o':
					// Octal ignores precision and the sign flags; the "o" string is stored, but
					// OctalNumberFormatter converts with Convert.ToString in base 8 instead.
					return new OctalNumberFormatter("o", Alternate, _iFieldWidth, int.MinValue, Left2Right, PaddingChar);
				case 'X':
				case 'x':
					// The letter's case is kept, and .NET's x and X use it for the digit case. The
					// parsed precision becomes a minimum digit count.
					return new HexadecimalNumberFormatter(_cFormat.ToString(), Alternate, _iFieldWidth, _iPrecision, Left2Right, PaddingChar);
				case 'u':
					// Same decimal formatter, with both sign flags forced off.
					return new UnsignedDecimalNumberFormatter(IntegralFormat, Alternate, _iFieldWidth, int.MinValue, Left2Right, PaddingChar);
				case 'c':
					return new CharacterFormatter();
				case 's':
					Debug.Fail("%s formatting implemented in another way");
					throw new InvalidOperationException("%s formatting implemented in another way");
				case '%':
					Debug.Fail("%% formatting implemented in another way");
					throw new InvalidOperationException("%% formatting implemented in another way");
				case 'f':
					// The ' flag swaps 'f' for .NET's 'n', which adds group separators at the same
					// precision: %'.2f of 1234.5 gives "1,234.50" under the invariant culture.
					return new DecimalNumberFormatter((((_flags & PrintFFlags.GroupThousands) != 0) ? "n" : "f"), Alternate, _iFieldWidth, _iPrecision, Left2Right,
													  ((_flags & PrintFFlags.PositiveSign) != 0),
													  ((_flags & PrintFFlags.PositiveSpace) != 0),
													  PaddingChar);
				case 'E':
				case 'G':
				case 'e':
				case 'g':
					// e, E, g and G pass straight to .NET's format letters of the same name with
					// the precision appended, so %e of 1.5 gives "1.500000e+006".
					return new DecimalNumberFormatter(_cFormat.ToString(), Alternate, _iFieldWidth, _iPrecision, Left2Right,
													  ((_flags & PrintFFlags.PositiveSign) != 0),
													  ((_flags & PrintFFlags.PositiveSpace) != 0),
													  PaddingChar);
				default:
					Debug.Fail("%" + _cFormat.ToString() + " formatting is not implmented!");
					throw new NotImplementedException("%" + _cFormat.ToString() + " formatting is not implmented!");
			}
		}

		/// <summary>
		/// 'd' normally, 'n' when the ' flag asks for thousands grouping.
		/// </summary>
		private string IntegralFormat
		{
			get
			{
				return ((_flags & PrintFFlags.GroupThousands) == 0 ? "d" : "n");
			}
		}

		private bool Left2Right
		{
			get
			{
				return ((_flags & PrintFFlags.Left2Right) != 0);
			}
		}

		private bool Alternate
		{
			get
			{
				return ((_flags & PrintFFlags.Alternate) != 0);
			}
		}

		/// <summary>
		/// '0' only when ZeroPadding survived parsing, which means the '-' flag was absent.
		/// </summary>
		private char PaddingChar
		{
			get
			{
				return (((_flags & PrintFFlags.ZeroPadding) != 0) ? '0' : ' ');
			}
		}

		#region IPrintFFormatStringToken Members

		public override string GetReplacedText(object arg)
		{
			return _formatter.FormatValue(arg);
		}

		#endregion

		#region Nested type: CharacterFormatter

		/// <summary>
		/// Numbers become the character with that code, e.g. 65 gives "A". Strings give their first
		/// character. Empty strings, null and other types give an empty string.
		/// </summary>
		private class CharacterFormatter : Formatter
		{
			#region Formatter Members

			public override string FormatValue(object arg)
			{
				if (IsNumericType(arg))
				{
					return Convert.ToChar(arg).ToString();
				}
				else if (arg is char)
				{
					return ((char) arg).ToString();
				}
				else if (arg is string && ((string) arg).Length > 0)
				{
					return ((string) arg)[0].ToString();
				}
				else
				{
					return string.Empty;
				}
			}

			#endregion
		}

		#endregion

		#region Nested type: DecimalNumberFormatter

		private class DecimalNumberFormatter : NumberFormatterBase
		{
			private bool _bPositiveSign;
			private bool _bPositiveSpace;

			public DecimalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, bool PositiveSign, bool PositiveSpace, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, Padding)
			{
				_bPositiveSign = PositiveSign;
				_bPositiveSpace = PositiveSpace;
			}

			#region Formatter Members

			public override string FormatValue(object arg)
			{
				string stResult = string.Empty;
				// Only pads: width 8 gives "{0,8}", or "{0,-8}" when left-aligned, and no width
				// gives plain "{0}".
				string stFormatString =
					"{0" + (_iFieldLen != int.MinValue ? "," + (_bLeft2Right ? "-" : string.Empty) + _iFieldLen.ToString() : string.Empty) +
					"}";
				// Renders the number itself, with a missing precision turned into 0: "d" becomes
				// "{0:d0}", and "f" with precision 2 becomes "{0:f2}".
				string stNativeFormatString =
					"{0:" + _stNativeFormat + (_iFieldPrecision != int.MinValue ? _iFieldPrecision.ToString() : "0") + "}";

				if (IsNumericType(arg))
				{
					object oVal = arg;

					//special case for "%d" or "%i"!
					if (_stNativeFormat == "d" || _stNativeFormat == "i")
					{
						//ignore decimal points -> round() first -> only int part is printed
						//Except: the value is already integral
						if (!IsIntegralType(arg))
						{
							// .NET's 'd' format rejects non-integral values, so %d of 2.6 is
							// rounded to 3 first. Math.Round rounds halves to even, so 2.5 gives
							// 2.
							oVal = UnboxToLong(arg, true);
						}
					}

					stResult = string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat, 
						stNativeFormatString, oVal);

					// The sign prefix is added first, then composite alignment pads the whole
					// string: %+5d of 42 gives "  +42".
					if (_bLeft2Right || _cPadding == ' ')
					{
						if (IsPositive(oVal, true))
						{
							stResult = ((_bPositiveSign) ? "+" : ((_bPositiveSpace) ? " " : string.Empty)) + stResult;
						}
						stResult = string.Format(stFormatString, stResult);
					}
					else
					{
						// Zeros must sit between the sign and the digits. The minus is stripped,
						// the digits are padded to width-1, and a one-character sign slot is put
						// back: %05d of -42 gives "-0042", and %05d of 42 gives "00042" because
						// the slot takes the padding char.
						if (stResult.StartsWith("-"))
						{
							stResult = stResult.Substring(1);
						}

						if (_iFieldLen != int.MinValue)
						{
							stResult = stResult.PadLeft(_iFieldLen - 1, _cPadding);
						}

						if (IsPositive(oVal, true))
						{
							stResult = ((_bPositiveSign) ? "+" : ((_bPositiveSpace) ? " " : (_iFieldLen != int.MinValue ? _cPadding.ToString() : string.Empty))) + stResult;
						}
						else
						{
							stResult = "-" + stResult;
						}
					}
				}
				else if (arg is bool)
				{
					//special case: C printf accepts bool values and converts to 0/1
					if ((bool) arg)
					{
						// bool goes through the width-only format string, so sign flags and zero
						// padding do not apply to it.
						stResult = string.Format(stFormatString, 1);
					}
					else
					{
						stResult = string.Format(stFormatString, 0);
					}
				}

				// Anything not numeric or bool, including null, gives an empty string.
				return stResult;
			}

			#endregion
		}

		#endregion

		#region Nested type: Formatter

		/// <summary>
		/// Common base for all value formatters; its static helpers classify boxed values by their
		/// runtime type.
		/// </summary>
		private abstract class Formatter
		{
			#region Abstract Methods

			public abstract string FormatValue(object arg);

			#endregion

			#region Protected methods

			/// <summary>
			/// Switches on the boxed value's TypeCode, so only exact primitive types count.
			/// bZeroIsPositive decides whether 0 counts as positive, and any other type yields
			/// false. Value must not be null.
			/// </summary>
			protected static bool IsPositive(object Value, bool bZeroIsPositive)
			{
				switch (Type.GetTypeCode(Value.GetType()))
				{
					case TypeCode.SByte:
						if (!bZeroIsPositive)
						{
							return ((sbyte) Value) > 0;
						}
						else
						{
							return ((sbyte) Value) >= 0;
						}
					case TypeCode.Int16:
						if (!bZeroIsPositive)
						{
							return ((Int16) Value) > 0;
						}
						else
						{
							return ((Int16) Value) >= 0;
						}
					case TypeCode.Int32:
						if (!bZeroIsPositive)
						{
							return ((Int32) Value) > 0;
						}
						else
						{
							return ((Int32) Value) >= 0;
						}
					case TypeCode.Int64:
						if (!bZeroIsPositive)
						{
							return ((Int64) Value) > 0;
						}
						else
						{
							return ((Int64) Value) >= 0;
						}
					case TypeCode.Single:
						if (!bZeroIsPositive)
						{
							return ((float) Value) > 0;
						}
						else
						{
							return ((float) Value) >= 0;
						}
					case TypeCode.Double:
						if (!bZeroIsPositive)
						{
							return ((double) Value) > 0;
						}
						else
						{
							return ((double) Value) >= 0;
						}
					case TypeCode.Decimal:
						if (!bZeroIsPositive)
						{
							return ((decimal) Value) > 0;
						}
						else
						{
							return ((decimal) Value) >= 0;
						}
					case TypeCode.Byte:
						return (bZeroIsPositive || ((byte) Value) > 0);
					case TypeCode.UInt16:
						return (bZeroIsPositive || ((ushort) Value) > 0);
					case TypeCode.UInt32:
						return (bZeroIsPositive || ((uint) Value) > 0);
					case TypeCode.UInt64:
						return (bZeroIsPositive || ((ulong) Value) > 0);
					case TypeCode.Char:
						return (bZeroIsPositive || ((char) Value) > 0);
					default:
						return false;
				}
			}

			/// <summary>
			/// The eight integer types plus float, double and decimal; char and bool are not
			/// numeric here.
			/// </summary>
			protected static bool IsNumericType(object o)
			{
				return IsIntegralType(o)
					   || (o is float) || (o is double) || (o is decimal);
			}

			protected static bool IsIntegralType(object o)
			{
				return (
					(o is Byte) || (o is SByte) || (o is Int16) || (o is UInt16)
					|| (o is Int32) || (o is UInt32) || (o is Int64) || (o is UInt64));
			}

			/// <summary>
			/// converts a number variant type to Long
			/// </summary>
			/// <param name="Value">The number value to convert</param>
			/// <param name="Round">If True, the number is rounded after conversion, otherwise truncated</param>
			/// <returns></returns>
			protected static long UnboxToLong(object Value, bool Round)
			{
				switch (Type.GetTypeCode(Value.GetType()))
				{
					case TypeCode.SByte:
						return (sbyte) Value;
					case TypeCode.Int16:
						return (Int16) Value;
					case TypeCode.Int32:
						return (Int32) Value;
					case TypeCode.Int64:
						return (Int64) Value;
					case TypeCode.Byte:
						return (byte) Value;
					case TypeCode.UInt16:
						return (UInt16) Value;
					case TypeCode.UInt32:
						return (UInt32) Value;
					case TypeCode.UInt64:
						return (Int64) ((UInt64) Value);
					case TypeCode.Single:
						if (!Round)
						{
							return (long) ((float) Value);
						}
						else
						{
							// Math.Round uses its default round-half-to-even, so 2.5 gives 2 and
							// 3.5 gives 4.
							return (long) (Math.Round((double) ((float) Value)));
						}
					case TypeCode.Double:
						if (!Round)
						{
							return (long) ((double) Value);
						}
						else
						{
							return (long) (Math.Round((double) Value));
						}
					case TypeCode.Decimal:
						if (!Round)
						{
							return (long) ((decimal) Value);
						}
						else
						{
							return (long) (Math.Round((decimal) Value));
						}
					// Non-numeric types such as char or bool yield 0.
					default:
						return 0;
				}
			}

			#endregion
		}

		#endregion

		#region Nested type: HexadecimalNumberFormatter

		private class HexadecimalNumberFormatter : NumberFormatterBase
		{
			public HexadecimalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, Padding)
			{
			}

			#region Formatter Members

			public override string FormatValue(object arg)
			{
				string stResult = string.Empty;
				string stFormatString =
					"{0" + (_iFieldLen != int.MinValue ? "," + (_bLeft2Right ? "-" : string.Empty) + _iFieldLen.ToString() : string.Empty) +
					"}";
				// With no precision this is plain "{0:x}"; %.4x gives "{0:x4}", a minimum of four
				// digits. Negative integers come out as two's complement at their own size, e.g.
				// Int32 -1 gives "ffffffff".
				string stNativeFormatString =
					"{0:" + _stNativeFormat + (_iFieldPrecision != int.MinValue ? _iFieldPrecision.ToString() : string.Empty) + "}";

				if (IsNumericType(arg))
				{
					stResult = "0";

					try
					{
						//x-format is not supported by Single type
						//so we need to check
						if (arg is Single)
						{
							// float has no hex format in .NET, so it prints "--". double and
							// decimal reach string.Format, whose FormatException is swallowed by
							// the catch below, leaving "0".
							stResult = "--";

							return stResult;
						}

						stResult = string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat,
							stNativeFormatString, arg);

						// The 0x prefix is added before alignment here, so it counts toward the
						// width: %#6x of 255 gives "  0xff".
						if (_bLeft2Right || _cPadding == ' ')
						{
							//special case: "0x" counts as 2 digits!
							if (_bAlternate)
							{
								stResult = (_stNativeFormat == "x" ? "0x" : "0X") + stResult;
							}

							stResult = String.Format(stFormatString, stResult);
						}
						else
						{
							// Zeros go after the prefix, so the digits are padded to width minus
							// 2: %#06x of 255 gives "0x00ff".
							if (_iFieldLen != int.MinValue)
							{
								stResult = stResult.PadLeft(_iFieldLen - (_bAlternate ? 2 : 0), _cPadding);
							}

							//special case: "0x" counts as 2 digits!
							if (_bAlternate)
							{
								stResult = (_stNativeFormat == "x" ? "0x" : "0X") + stResult;
							}
						}
					}
					catch
					{
					}
				}

				return stResult;
			}

			#endregion
		}

		#endregion

		#region Nested type: NumberFormatterBase

		/// <summary>
		/// Settings shared by the numeric formatters; width and precision use int.MinValue for "not
		/// given".
		/// </summary>
		private abstract class NumberFormatterBase : Formatter
		{
			protected string _stNativeFormat;
			protected bool _bAlternate;
			protected int _iFieldLen;
			protected int _iFieldPrecision;
			protected bool _bLeft2Right;
			protected char _cPadding;

			protected NumberFormatterBase(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
			{
				_stNativeFormat = NativeFormat;
				_bAlternate = Alternate;
				_iFieldLen = FieldLength;
				_iFieldPrecision = FieldPrecision;
				_bLeft2Right = Left2Right;
				_cPadding = Padding;
			}
		}

		#endregion

		#region Nested type: OctalNumberFormatter

		private class OctalNumberFormatter : NumberFormatterBase
		{
			public OctalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, Padding)
			{
			}

			#region Formatter Members

			public override string FormatValue(object arg)
			{
				string stResult = string.Empty;
				string stFormatString =
					"{0" + (_iFieldLen != int.MinValue ? "," + (_bLeft2Right ? "-" : string.Empty) + _iFieldLen.ToString() : string.Empty) +
					"}";

				if (IsNumericType(arg))
				{
					// Floating values are rounded first and then written in base 8, e.g. 8 gives
					// "10". Negative values are converted as long and come out as 64-bit two's
					// complement digits.
					stResult = Convert.ToString(UnboxToLong(arg, true), 8);

					if (_bLeft2Right || _cPadding == ' ')
					{
						//special: C always prints leading "0"
						if (_bAlternate && (stResult != "0"))
						{
							stResult = "0" + stResult;
						}

						stResult = String.Format(stFormatString, stResult);
					}
					else
					{
						if (_iFieldLen != int.MinValue)
						{
							// The width is reduced by one to leave room for the prefix: %#05o of 8
							// pads "10" to "0010", then gives "00010".
							stResult = stResult.PadLeft(_iFieldLen - (_bAlternate && (stResult != "0") ? 1 : 0), _cPadding);
						}

						//special: C always prints leading "0"
						if (_bAlternate && (stResult != "0"))
						{
							stResult = "0" + stResult;
						}
					}
				}

				return stResult;
			}

			#endregion
		}

		#endregion

		#region Nested type: UnsignedDecimalNumberFormatter

		private class UnsignedDecimalNumberFormatter : DecimalNumberFormatter
		{
			public UnsignedDecimalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, false, false, Padding)
			{
			}

			#region Formatter Members

			public override string FormatValue(object arg)
			{
				// Signed integers are reinterpreted at their own size before decimal formatting,
				// so Int32 -1 prints as 4294967295.
				return base.FormatValue(ToUnsigned(arg));
			}

			#endregion

			#region Private methods

			private static object ToUnsigned(object Value)
			{
				switch (Type.GetTypeCode(Value.GetType()))
				{
					case TypeCode.SByte:
						return (byte) ((sbyte) Value);
					case TypeCode.Int16:
						return (UInt16) ((Int16) Value);
					case TypeCode.Int32:
						return (UInt32) ((Int32) Value);
					case TypeCode.Int64:
						return (UInt64) ((Int64) Value);
					case TypeCode.Byte:
						return Value;
					case TypeCode.UInt16:
						return Value;
					case TypeCode.UInt32:
						return Value;
					case TypeCode.UInt64:
						return Value;
					case TypeCode.Single:
						return (long) (Math.Round((double) ((float) Value)));
					case TypeCode.Double:
						return (long) (Math.Round((double) Value));
					case TypeCode.Decimal:
						return (UInt64) ((decimal) Value);
					default:
						return null;
				}
			}

			#endregion
		}

		#endregion
	}

	internal class PrintFStringReplaceToken : PrintFArgumentFormatStringTokenBase
	{
		private int _iFieldLen;
		private PrintFFlags _flags;
		private int _iPrecision;

		/// <summary>
		/// The last parameter goes to the base as the explicit argument index.
		/// </summary>
		public PrintFStringReplaceToken(int iFieldLen, int iPrecision, PrintFFlags flags, int iExplicitLen)
			: base(iExplicitLen)
		{
			_iFieldLen = iFieldLen;
			_flags = flags;
			_iPrecision = iPrecision;
		}

		#region IPrintFFormatStringToken Members

		public override string GetReplacedText(object arg)
		{
			if (arg == null)
			{
				//just like real printf :-)
				return "<null>";
			}

			string stText = arg.ToString();

			// Without a written precision, _iPrecision stays int.MinValue and the text is not cut.
			if (_iPrecision >= 0 && stText.Length > _iPrecision)
			{
				//%.2s -> print only 2 chars
				stText = stText.Substring(0, _iPrecision);
			}

			// %-6s of "ab" gives "ab    " and %6s gives "    ab"; text already longer than the
			// width is left as is. Zero padding can apply here too, but never together with '-',
			// which cleared it during parsing.
			if (_iFieldLen != int.MinValue)
			{
				if ((_flags & PrintFFlags.Left2Right) != 0)
				{
					stText = stText.PadRight(_iFieldLen, PaddingChar);
				}
				else
				{
					stText = stText.PadLeft(_iFieldLen, PaddingChar);
				}
			}

			return stText;
		}

		#endregion

		private char PaddingChar
		{
			get
			{
				return (((_flags & PrintFFlags.ZeroPadding) != 0) ? '0' : ' ');
			}
		}
	}

	/// <summary>
	/// Literal text between specifiers, and the "%" produced by %%; returned unchanged whatever
	/// argument is passed.
	/// </summary>
	internal class PrintFSimpleStringToken : PrintFNoArgumentFormatStringTokenBase
	{
		private string _stText;

		public PrintFSimpleStringToken(string stText)
		{
			if (stText == null)
			{
				throw new ArgumentNullException("stText");
			}

			_stText = stText;
		}

		#region IPrintFFormatStringToken Members

		public override string GetReplacedText(object arg)
		{
			return _stText;
		}

		#endregion
	}
}
