/*
 * Turns a constant's binary value plus two packed descriptor words into its ST literal text.
 * DecodeLiteralFormat is the only entry point: it takes the type class from the low byte of the
 * value info, adds a type prefix, then hands the number to either the integer path or the time
 * path. The integer path picks base 10, 16 or 2, converts the value, prepends leading zeros and
 * inserts underscores at positions given by the layout word. The time path splits the milliseconds
 * into whichever units are flagged. The value info holds the type class in bits 0 to 7, the number
 * system or time units in bits 8 to 15, the prefix flag in bits 16 to 23 and the leading zero
 * count in bits 24 to 31.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Represent a given value in constants table in relation to its representation in ST syntax.
    /// The complexity of this class is a consequence of all the optional formatting possibilites,
    /// constants content can be intepreted with.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal static class SafetyValueDecoder
    {
        //  LEXICAL FORMAT
        //
        private const string BOOL_PREFIX = "bool#";
        private const string BYTE_PREFIX = "byte#";
        private const string WORD_PREFIX = "word#";
        private const string DWORD_PREFIX = "dword#";
        private const string INT_PREFIX = "int#";
        private const string DINT_PREFIX = "dint#";
        private const string TIME_PREFIX = "t#";
        private const string HEX_PREFIX = "16#";
        private const string BIN_PREFIX = "2#";
        //
        private const int DEC_BASE = 10;
        private const int HEX_BASE = 16;
        private const int BIN_BASE = 2;
        //
        private const string ST_TRUE = "TRUE";
        private const string ST_FALSE = "FALSE";
        private const string EMBEDDED_USCORE = "_";  //  string for reasons of faster transformation in code
        private const string LEADING_ZERO = "0";
        //
        //
        private const int BITS_PER_BYTE = 8;


        //  TIME FORMAT
        //
        private const int DAY_MSEC = 24 * 60 * 60 * 1000;
        private const string DAY_TAG = "d";
        private const int HOUR_MSEC = 60 * 60 * 1000;
        private const string HOUR_TAG = "h";
        private const int MINUTE_MSEC = 60 * 1000;
        private const string MINUTE_TAG = "m";
        private const int SEC_MSEC = 1000;
        private const string SEC_TAG = "s";
        private const string MSEC_TAG = "ms";


        //  IMPLEMENTATION
        //

        internal static string DecodeLiteralFormat(int nBinaryValue, int nValueInfo, int nLayoutInfo)
        {
            TypeClass tc = (TypeClass)(nValueInfo & 0xFF);
            StringBuilder sbLiteralRep = new StringBuilder();

            //  prefix
            if (TypeClass.SAFETIME == tc || TypeClass.TIME == tc || MyLiteralHasPrefix(nValueInfo))
            {
                // Time literals always get the t# prefix; other types get their prefix only when
                // bits 16 to 23 of the value info are non-zero.
                sbLiteralRep.Append(MyGetLiteralPrefix(tc));
            }
            else
            {
            }


            switch (tc)
            {
                case TypeClass.BOOL:
                case TypeClass.SAFEBOOL:
                    //  booleans may not be given in 16#, 8#, 2# etc.
                    //
                    if (MyLiteralHasPrefix(nValueInfo))
                    {
                        // Booleans are written in decimal after their prefix, so the value 1 gives
                        // "bool#1"; without the prefix flag the method throws instead.
                        sbLiteralRep.Append(Convert.ToString(nBinaryValue));
                    }
                    else
                    {
                        //  cannot occur
                        throw new InternalLogicErrorException();
                    }
                    break;
                case TypeClass.BYTE:
                case TypeClass.SAFEBYTE:
                case TypeClass.WORD:
                case TypeClass.SAFEWORD:
                case TypeClass.INT:
                case TypeClass.SAFEINT:
                case TypeClass.DWORD:
                case TypeClass.SAFEDWORD:
                case TypeClass.DINT:
                case TypeClass.SAFEDINT:
                    {
                        //  obtain values for conversion
                        int nBaseForStrConversion;
                        string stBasePrefix;
                        // Example: INT with the value 255, the prefix flag set and format 2 yields
                        // "int#16#ff". The type prefix was appended earlier, and the base prefix
                        // follows it here.
                        MyGetLiteralNumberSystem(nValueInfo, out nBaseForStrConversion, out stBasePrefix);

                        // Convert.ToString gives lowercase hex digits. For bases 2 and 16 a
                        // negative value comes out as its 32-bit two's complement with no sign,
                        // while base 10 keeps the minus sign.
                        string stPositionless = Convert.ToString(nBinaryValue, nBaseForStrConversion);

                        //  prefix in ST literal
                        sbLiteralRep.Append(stBasePrefix);


                        //  prepare leading zeros
                        string stLeadingZeros = MyGetLeadingZeroes(nValueInfo);

                        //  partition integer string by underscore pattern according to layout flags
                        sbLiteralRep.Append(MyApplyUnderscorePattern(stLeadingZeros + stPositionless, nLayoutInfo));
                    }
                    break;
                case TypeClass.TIME:
                case TypeClass.SAFETIME:
                    //  every literal numerical constant with value type TIME is represented
                    //  in this ST conforming non-individual format, no fraction of the second
                    //  excludable
                    sbLiteralRep.Append(MyApplyTimeFormat(nBinaryValue, nValueInfo));
                    break;
                default:
                    // Any type class outside the listed predefined ones, user-defined types
                    // included, ends here with an exception.
                    throw new InternalLogicErrorException();
            }
            

            string stLiteralRep = sbLiteralRep.ToString();
            return stLiteralRep;
        }


        /// <summary>
        /// The input already carries any leading zeros, so positions count from the first zero.
        /// </summary>
        private static string MyApplyUnderscorePattern(string stBinaryValue, int nLayoutInfo)
        {
            //  underscores are inserted at the positions whose bits are set in the layout info

            string stResult = stBinaryValue;
            // Walks all 32 bits of the layout word, starting at bit 0. A set bit i inserts an
            // underscore before character i of the string as it is at that moment, so earlier
            // underscores shift later positions. Example: "12345" with layout 0b10100 becomes
            // "12_345" at i=2 and then "12_3_45" at i=4. A set bit beyond the current length makes
            // String.Insert throw ArgumentOutOfRangeException.
            for (int i = 0; i < 8 * sizeof(int); i++)
            {
                if (0 != (1 & nLayoutInfo))
                {
                    stResult = stResult.Insert(i, EMBEDDED_USCORE);
                }
                else
                {
                }
                nLayoutInfo = nLayoutInfo >> 1;
            }
            return stResult;
        }


        private static bool MyLiteralHasPrefix(int nValueInfo)
        {
            // HEX_BASE serves here only as the shift count 16. The byte cast keeps bits 16 to 23,
            // and any non-zero value there means a prefix.
            bool bHasPrefix = (0 != (byte)(nValueInfo >> HEX_BASE));
            return bHasPrefix;
        }


        private static string MyGetLiteralPrefix(TypeClass tc)
        {
            string stPrefix;
            switch (tc)
            {
                case TypeClass.BOOL:
                case TypeClass.SAFEBOOL:
                    stPrefix = BOOL_PREFIX;
                    break;
                case TypeClass.BYTE:
                case TypeClass.SAFEBYTE:
                    stPrefix = BYTE_PREFIX; 
                    break;
                case TypeClass.WORD:
                case TypeClass.SAFEWORD:
                    stPrefix = WORD_PREFIX;
                    break;
                case TypeClass.DWORD:
                case TypeClass.SAFEDWORD:
                    stPrefix = DWORD_PREFIX;
                    break;
                case TypeClass.INT:
                case TypeClass.SAFEINT:
                    stPrefix = INT_PREFIX;
                    break;
                case TypeClass.DINT:
                case TypeClass.SAFEDINT:
                    stPrefix = DINT_PREFIX;
                    break;
                case TypeClass.TIME:
                case TypeClass.SAFETIME:
                    stPrefix = TIME_PREFIX;
                    break;
                default:
                    //  cannot occur
                    throw new InternalLogicErrorException(CodesClass.PredefTypes);
            }
            return stPrefix;
        }


        private static void MyGetLiteralNumberSystem(int nValueInfo, out int nBase, out string stBasePrefix)
        {
            // Bits 8 to 15 select the base: 3 gives binary, 2 gives hex, and every other value, 0
            // and 1 included, gives decimal with no base prefix.
            int nFormatBits = (0xFF00 & nValueInfo) >> 8;
            if (3 == nFormatBits)
            {
                nBase = BIN_BASE;
                stBasePrefix = BIN_PREFIX;
            }
            else
            {
                if (2 == nFormatBits)
                {
                    nBase = HEX_BASE;
                    stBasePrefix = HEX_PREFIX;
                }
                else
                {
                    nBase = DEC_BASE;
                    stBasePrefix = string.Empty;
                }
            }
        }


        private static string MyGetLeadingZeroes(int nValueInfo)
        {
            StringBuilder sb = new StringBuilder();

            // Bits 24 to 31 give the count, from 0 to 255; the mask removes the sign extension the
            // shift adds when bit 31 is set.
            int nLeadingZeros = 0xFF & (nValueInfo >> 24);
            for (int i = 0; i < nLeadingZeros; i++)
            {
                sb.Append(LEADING_ZERO);
            }

            string stLeadingZeros = sb.ToString();
            return stLeadingZeros;
        }


        private static string MyApplyTimeFormat(int nBinaryValue, int nValueInfo)
        {
            StringBuilder sbTime = new StringBuilder();

            // The same bits 8 to 15 that choose the number base for integers select the printed
            // units here: bit 4 days, bit 3 hours, bit 2 minutes, bit 1 seconds and bit 0
            // milliseconds.
            int nTfFlags = (0xFF00 & nValueInfo) >> 8;
            // Each enabled unit takes the whole quotient of what is left, so the share of a
            // skipped unit flows into the next smaller enabled one. Example: 90061001 ms with all
            // five bits gives "1d1h1m1s1ms". Example: 3661001 ms with only minutes and seconds
            // gives "61m1s", and the leftover 1 ms is not printed. With no unit bits set the
            // result is empty.
            int nRest = nBinaryValue;


            //  print days
            if (0 != ((byte)nTfFlags & '\x0010'))
            {
                int nDay = nRest / DAY_MSEC;
                nRest -= nDay * DAY_MSEC;
                sbTime.Append(nDay);
                sbTime.Append(DAY_TAG);
            }
            else
            {
            }

            //  print hours
            if (0 != ((byte)nTfFlags & '\x0008'))
            {
                int nHour = nRest / HOUR_MSEC;
                nRest -= nHour * HOUR_MSEC;
                sbTime.Append(nHour);
                sbTime.Append(HOUR_TAG);
            }
            else
            {
            }

            //  print minutes
            if (0 != ((byte)nTfFlags & '\x0004'))
            {
                int nMinute = nRest / MINUTE_MSEC;
                nRest -= nMinute * MINUTE_MSEC;
                sbTime.Append(nMinute);
                sbTime.Append(MINUTE_TAG);
            }
            else
            {
            }

            //  print seconds
            if (0 != ((byte)nTfFlags & '\x0002'))
            {
                int nSeconds = nRest / SEC_MSEC;
                nRest -= nSeconds * SEC_MSEC;
                sbTime.Append(nSeconds);
                sbTime.Append(SEC_TAG);
            }
            else
            {
            }

            //  print milliseconds
            if (0 != ((byte)nTfFlags & '\x0001'))
            {
                sbTime.Append(nRest);
                sbTime.Append(MSEC_TAG);
            }
            else
            {
            }

            string stTimeRep = sbTime.ToString();
            return stTimeRep;
        }
    }
}
