using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core; // this build: Set<T>

namespace PELTELOR.ElreVia.CNCEditor
{
    #region GScanner

    /// <summary>
    /// Lexer for G-code text. It can resume mid-document: the starting line and an open comment
    /// depth from a previous chunk are passed in. Token types: 10 integer, 11 real, 12 G, 13 M, 14
    /// slash, 15 other address, 16 variable, 17 comment, 18 newline, 19 string, 100 error, 253
    /// whitespace.
    /// </summary>
    internal class GScanner : IEnumerable<GToken>
    {

        private int m_iLine;         // current line; starting at 0
        /// <summary>
        /// Holds the text index where the current line starts, so that column = offset -
        /// m_iLineStart.
        /// </summary>
        private int m_iLineStart;    // index of last character of last line processed
        private int m_iCommentDepth; // depth of unfinished comment
        private string m_stText;     // processed string

        public GScanner(int iLine, int iCommentDepth, string stText)
        {
            if (stText == null)
            {
                throw new ArgumentNullException("GScanner");
            }
            if (iCommentDepth < 0)
            {
                // A negative depth would never reach zero in ScanComment and would consume the
                // rest of the text.
                throw new ArgumentException("GScanner: negative comment depth");
            }
            if (iLine < 0)
            {
                throw new ArgumentException("GScanner: negative line number");
            }
            m_iLine = iLine;
            m_iLineStart = 0;
            m_iCommentDepth = iCommentDepth;
            m_stText = stText;

            m_usedIECVars = new List<GVarRef>();
            m_usedStrings = new List<string>();
            m_IECVarLines = new Set<int>();
        }

        public int CommentDepth
        {
            get
            {
                
                return m_iCommentDepth;

            }
        }


        #region Private Members

        #region Members used for filling Set of used IEC Variables

        IList<GVarRef> m_usedIECVars;

        #endregion

        #region Members used for setting Breakpoint DefaultValues
        Set<int> m_IECVarLines;

        #endregion

        #endregion

        #region Members used for filling Set of used IEC Variables

        /// <returns>
        /// A list of 
        /// all parts of the program that contain expandable IEC variables.
        /// Also definition/declaration of decision variables with each number is included.
        /// If the text contains no variables, the List is empty.
        ///   
        /// </returns>
        public IList<GVarRef> UsedIECVars
        {
            get
            {
                return m_usedIECVars;
            }
        }

        #endregion

        
        #region Members used for setting Breakpoint DefaultValues
        public Set<int> IECVarLines
        {
            get
            {
                return m_IECVarLines;
            }
        }
        #endregion

        #region Members used for Integration of Strings to Symbol-Configuration

        public IList<string> UsedStrings
        {
            get
            {
                return m_usedStrings;
            }
        }
        
        #endregion
        public int NumLines
        {
            get
            {
                // m_iLine counts from 0 and is incremented per line break, so this is the number
                // of lines touched, including an unterminated last line.
                return m_iLine + 1;
            }
        }

        #region Members used for Integration of Strings to Symbol-Configuration

        IList<string> m_usedStrings;
        
        #endregion

        #region Specific Scanner-Functions

        #region Scanning Functions for specific character-types

        /// <summary>
        /// scan whitespaces. (Function is called only if there's a whitespace 
        /// at the given position 'i'! -> first char MUST be a whitespace.)
        /// </summary>
        private GToken ScanWS(string stLine, ref int i)
        {
            int j = i;
            for (; j != stLine.Length; j++)
            {
                if (!IsWS(stLine[j]))
                    break;
            }
            GToken t = Create(253, null, i, j - i); // white space
            i = j;
            return t;
        }
        /// <summary>
        /// scans address. (Function is called only if there's an address 'i'!
        /// -> first char MUST be an ordinary adress.)
        /// </summary>
        private GToken ScanAddress(string stLine, ref int i)
        {
            // Addresses are case-insensitive; lower-case input yields the same token value.
            char cNewVal = char.ToUpperInvariant(stLine[i]);

            int iOffset = 1;
            // Two-letter addresses starting with E, F or P are folded into a single char value
            // outside the letter range, so later stages can switch on one char. The result depends
            // on the second letter's code, so these lists and offsets must stay consistent with
            // the consumers of Address.
            if (cNewVal == 'E' || cNewVal == 'F')
            {
                if (i + 1 != stLine.Length)
                {
                    char c = char.ToUpperInvariant(stLine[i + 1]);
                    string s = "ABCFPQUVWZ";
                    if (s.IndexOf(c) != -1)
                    {
                        int start = ((cNewVal == 'E') ? 139 : 165);
                        cNewVal = (char)(start + c);
                        iOffset = 2;
                    }
                }
            }

            if (cNewVal == 'P' && (i + 1 != stLine.Length))
            {
                char c = char.ToUpperInvariant(stLine[i + 1]);
                string s = "ABCPQUVW";
                if (s.IndexOf(c) != -1)
                {
                    cNewVal = (char)(113 + c);
                    iOffset = 2;
                }
            }

            byte bAddrVal;
            switch (cNewVal)
            {
                case 'G':
                    bAddrVal = 12;
                    break;
                case 'M':
                    bAddrVal = 13;
                    break;
                default:
                    bAddrVal = 15;
                    break;
            }
                
            // The token starts at the original position and covers one or two characters.
            i = i + iOffset;
            return Create(bAddrVal, cNewVal, i - iOffset, iOffset);
        }
        private GToken ScanNumber(string stLine, ref int i)
        {

            #region Variable declaration

            int iOld = i;
            long lResult;        // result for current integral part
            bool bGotIntegral;   // true iff we got integral part
            bool bGotFractional; // true iff we got a fractional part
            bool bGotExp;        // true iff we got an exponential value

            #endregion
            #region Scan sign, integral, fraction and exponents

            // Scan sign
            int iSign = ScanSign(stLine, ref iOld);
            
            // Scan integral
            bGotIntegral = true;
            // A number may start with "." only if digits follow it; a bare sign like "-" with no
            // digits is reported as an invalid number covering just the sign.
            if (!ScanNat(stLine, ref iOld, out lResult))
            {
                if (iOld != stLine.Length && stLine[iOld] == '.')
                {
                    bGotIntegral = false;
                    lResult = 0;
                }
                else
                {
                    // Error length is the text consumed so far, so "-X" reports "-" only and
                    // scanning resumes at "X".
                    int iErrCol = iOld - i;
                    GToken t = CreateError(Strings.CkInvNum,
                        stLine.Substring(i, iErrCol), i, iErrCol);

                    i = iOld;
                    return t;
                }
            }

            // scan fractional
            if (!ScanFractional(stLine, ref iOld, bGotIntegral, out bGotFractional))
            {
                int iErrCol = iOld - i;
                GToken t = CreateError(Strings.CkInvFracPart,
                    stLine.Substring(i, iErrCol), i, iErrCol);

                i = iOld;
                return t;
            }

            // scan exponent
            if (!ScanExp(stLine, ref iOld, out bGotExp))
            {
                int iErrCol = iOld - i;
                GToken t = CreateError(Strings.CkInvExp,
                    stLine.Substring(i, iErrCol), i, iErrCol);

                i = iOld;
                return t;
            }

            #endregion
            // find out number
            GToken t_number = null;
            int len = iOld - i;
            string stNumber = stLine.Substring(i, len);
            
            // Without a point or exponent the value stays integral and must fit Int32; for example
            // "2147483648" is rejected, while "-2147483648" is accepted because the sign is
            // applied before the range check.
            if (!bGotFractional && !bGotExp)
            {
                // integral number
                if (!CheckRangeInt(iSign, lResult))
                {
                    // integral type range
                    t_number = CreateError(Strings.CkIntOverflow, stNumber, i, len);
                }
                else
                {
                    // value in range
                    t_number = Create(10,
                        (int)(iSign * lResult), i, len);
                }
            }
            else
            {
                // float number
                try
                {
                    // Invariant culture keeps "." as the decimal separator regardless of the
                    // user's locale.
                    double dVal = Double.Parse(stNumber, System.Globalization.NumberFormatInfo.InvariantInfo);

                    t_number = Create(11,
                       dVal, i, iOld - i);
                }
                catch(OverflowException)
                {
                    t_number = CreateError(Strings.CkOvUnflow, stNumber, i, len);
                }
                catch(FormatException)
                {
                    // should not happen since scanning assures correct format
                    t_number = CreateError(Strings.CkInvNumFormat, stNumber, i, len);
                }


            }

            i = iOld;
            return t_number;
        }
        private GToken ScanComment(string stLine, ref int i)
        {
            int iOld = i;
            // Bracket comments nest and may span lines, so the depth survives between calls and
            // chunks; line breaks inside them still advance m_iLine. A '%' comment runs only to
            // the end of the line.
            if (stLine[i] == '(' || m_iCommentDepth > 0)
            {
                // multiline comment
                while (iOld != stLine.Length)
                {
                    char ch = stLine[iOld];
                    switch (ch)
                    {
                        // open bracket -> depth +1
                        case '(':
                            ++m_iCommentDepth;
                            break;
                        // closing bracket -> depth -1
                        case ')':
                            --m_iCommentDepth;
                            break;

                        case '\n':
                            ++m_iLine;
                            break;

                    }
                    iOld++;
                    // ending bracket read
                    if (m_iCommentDepth == 0)
                        break;
                }
            }
            else
            {
                // single comment line
                // scan until end of line
                while (iOld != stLine.Length && !IsEOLStart(stLine[iOld]))
                {
                    iOld++;
                }
            }
            // create comment
            {
                GToken tComment = Create(17, stLine.Substring(i, iOld - i), i, iOld - i);
                // m_iLineStart is not updated for line breaks inside a comment, so columns of
                // tokens after a multi-line comment are measured from the earlier line start.
                i = iOld;
                return tComment;
            }
             
        }
        private GToken ScanVarExp(string stLine, ref int i)
        {
            // The scan stops at the first closing '$' or at the end of the line; a variable may
            // not contain '$'.
            int iOld = i + 1; // we know for sure that this is a '$'
            bool bEndFound = false;
            while (iOld != stLine.Length && !bEndFound && !IsEOLStart(stLine[iOld]))
            {
                char c = stLine[iOld];
                iOld++;
                if (c == '$')
                {
                    bEndFound = true;
                }
            }

            GToken tVarExp = null;
            int len = iOld - i;
            string stVarName = stLine.Substring(i, len);
            if (!bEndFound)
            {
                // no end '$' found
                tVarExp = CreateError(Strings.CkUntermVar, stVarName, i, len);
            }
            else
            {
                tVarExp = Create(16, stVarName, i, len);

                // Add IEC variable to list to be expanded
                m_usedIECVars.Add(new GVarRef(
                    /* pos */ CreateVarPosFromToken(tVarExp),
                   
                    /* length */ (short)(len - 2),


                    /* decision variable */ stVarName.Substring(1, len - 2).ToUpperInvariant()));
                // Records the line so breakpoint defaults can be set on lines using variables.
                m_IECVarLines.Add(m_iLine);

            }

            i = iOld;
            return tVarExp;
        }

        private GToken ScanString(string stLine, ref int i)
        {
            int iOld = i + 1; // we know for sure that this is a '\''
            bool bEndFound = false;
            while (iOld != stLine.Length && !bEndFound && !IsEOLStart(stLine[iOld]))
            {
                char c = stLine[iOld];
                iOld++;
                if (c == '\'')
                {
                    bEndFound = true;
                }
            }

            GToken tString = null;
            int len = iOld - i;
            string stString = stLine.Substring(i, len);
            if (!bEndFound)
            {
                // no end '\'' found
                tString = CreateError(Strings.CkUntermString, stString, i, len);
            }
            else
            {
                // The token carries the quoted text and the 1-based index of the unquoted string
                // in UsedStrings; the same text appearing twice is added twice.
                m_usedStrings.Add(stString.Substring(1,len-2));
                tString = Create(19, PairH.Create(stString, m_usedStrings.Count), i, len);

            }

            i = iOld;
            return tString;
        }





        private GToken ScanEOL(string stLine, ref int i)
        {
            char c = stLine[i];
            int iOld = i + 1;

            // CR could be followed by LF
            if (c == '\r')
            {
                if (iOld != stLine.Length && stLine[iOld] == '\n')
                {
                    iOld++;
                }
            }

            GToken t = Create(18, null, i, iOld - i);
            i = iOld;
            return t;
        }




        #endregion

        /// <summary>
        /// Scans the fractional part of numbers.
        /// </summary>
        /// <param name="stLine">Text to be processed</param>
        /// <param name="idx">input: start of number; output: start of next token</param>
        /// <param name="bIntegralGiven">true iff integral part was present</param>
        /// <param name="bFracGiven">true iff fractional part was present; only if returns true</param>
        /// <returns>true iff the fractional part could be parsed</returns>
        private static bool ScanFractional(string stLine, ref int idx,
            bool bIntegralGiven, out bool bFracGiven)
        {
            // no fractional part
            if (idx == stLine.Length || stLine[idx] != '.')
            {
                bFracGiven = false;
                return true;
            }

            // skip '.'
            ++idx;
            bFracGiven = true;

            long tmp;

            // scan digits after point
            int ndigs = 0;
            if (!ScanNatInner(stLine, ref idx, 0, out tmp, out ndigs))
            {
                return false;
            }

            // at least one digit after or before point
            if (!bIntegralGiven && ndigs == 0)
            {
                return false;
            }

            // ok
            return true;
        }

        /// <summary>
        /// Tests if a character is a number [0-9]
        /// </summary>
        /// <param name="c">character</param>
        /// <returns>true iff character is a number</returns>
        private static bool IsNum(char c)
        {
            return '0' <= c && c <= '9';
        }

        /// <summary>
        /// Computes the numerical value of a character.
        /// </summary>
        /// <param name="c">character; precondition: c is the character representation of a number</param>
        /// <returns>the numerical value of the character</returns>
        private static int NumVal(char c)
        {
            return c - '0';
        }

        /// <summary>
        /// Scans the exponent part of a number
        /// </summary>
        /// <param name="stLine">Text to be processed</param>
        /// <param name="idx">input: start of number, output: start of next token</param>
        /// <param name="bExpGiven">true iff exponent was present</param>
        /// <returns>
        /// true iff scanning was ok; this is always the case iff
        /// there was no exponent.
        /// </returns>
        private static bool ScanExp(string stLine, ref int idx, out bool bExpGiven)
        {
            // nothing given
            if (idx == stLine.Length || (stLine[idx] != 'e' && stLine[idx] != 'E'))
            {
                bExpGiven = false;
                return true;
            }

            // exponent given

            // skip 'E"
            ++idx;
            bExpGiven = true;
            // optional sign
            ScanSign(stLine, ref idx);
            long tmp;
            // "1E" or "1E+" fails here because at least one exponent digit is required.
            return ScanNat(stLine, ref idx, out tmp);
        }

        /// <summary>
        /// Scans the next symbol in the string if it starts a number.
        /// </summary>
        /// <param name="stLine">Text to be processed</param>
        /// <param name="i">input: current position; output: position after sign</param>
        /// <returns>
        /// 1 if no sign present
        /// -1 if sign was '-'
        /// 1 if sign was '+'
        /// </returns>
        private static int ScanSign(string stLine, ref int i)
        {
            if (i == stLine.Length)
            {
                return 1;
            }

            char cSign = stLine[i];
            if (cSign == '-')
            {
                ++i;
                return -1;
            }
            else if (cSign == '+')
            {
                ++i;
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// Checks if an integral value is within the valid range.
        /// </summary>
        /// <param name="sign">Sign of the number</param>
        /// <param name="integral">folldwed by number of type long</param>
        /// <returns>true iff y = sign * abs(integral) is in the integral range</returns>
        private static bool CheckRangeInt(int sign, long integral)
        {
            long y = sign * integral;
            return ((int.MinValue <= y) && (y <= int.MaxValue));
        }

        /// <summary>
        /// Scans a positive number. This is the sequence determined by the regex [0-9]+.
        /// </summary>
        /// <param name="stLine">Text to be processed</param>
        /// <param name="idx">input: current position; output: position after the number scanned</param>
        /// <param name="lResult">the number scanned</param>
        /// <returns>true iff a number was scanned</returns>
        private static bool ScanNat(string stLine, ref int idx, out long lResult)
        {
            lResult = 0L;
            if (idx == stLine.Length || !IsNum(stLine[idx]))
            {
                return false;
            }
            int nDigs;
            return ScanNatInner(stLine, ref idx, 0, out lResult, out nDigs);
        }

        /// <summary>
        /// Iteratively scans an initial part of a natural number and the rest.
        /// </summary>
        /// <param name="stLine">Text to be processed</param>
        /// <param name="idx">input: start of naural number; output: pos of char after naural number</param>
        /// <param name="lInitial">initial part of natural number</param>
        /// <param name="lResult">the rest</param>
        /// <param name="iNumDigs">Number of digits scheduled</param>
        /// <returns>true iff no overflow occurs</returns>
        private static bool ScanNatInner(string stLine, ref int idx, long lInitial, 
            out long lResult, out int iNumDigs)
        {
            long lCur = lInitial;
            iNumDigs = 0;
            while (idx != stLine.Length && IsNum(stLine[idx]))
            {
                
                int iNewDig = NumVal(stLine[idx]);
                ++idx;
                ++iNumDigs;

                // ensure x * 10 + new won't overflow
                if (lCur > (Int64.MaxValue - iNewDig) / 10)
                {
                    lResult = 0;
                    return false;
                }
                lCur = 10 * lCur + iNewDig;
            }
            lResult = lCur;
            return true;
        }


        #region Classes of characters
        
        /// <summary>
        /// Tests if a character is white space
        /// </summary>
        /// <param name="c">character</param>
        /// <returns>true iff character is white space</returns>
        private static bool IsWS(char c)
        {
            return (c == ' ' || c == '\t');
        }
        /// <summary>
        /// Tests if a character is an address
        /// </summary>
        /// <param name="c">character</param>
        /// <returns>true iff character is an address</returns>
        private static bool IsAddressStart(char c)
        {
            return ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(char.ToUpperInvariant(c)) != -1);
        }
        /// <summary>
        /// Tests if a character is part of a number
        /// </summary>
        /// <param name="c">character</param>
        /// <returns>true iff character is part of a number</returns>
        private static bool IsNumberStart(char c)
        {
            return IsNum(c) || (c == '-' || c == '+' || c == '.');
        }

        /// <summary>
        /// test if character is variableexpansion start
        /// </summary>
        private static bool IsVarExpStart(char c)
        {
            return (c == '$');
        }


        /// <summary>
        /// Is character string start?
        /// </summary>
        /// <param name="c"> Test character</param>
        /// <returns>
        /// true if it is a string-start
        /// </returns>
        private static bool IsStringStart(char c)
        {
            return (c == '\'');
        }
           
        /// <summary>
        /// test if character is end-of-linecharacter
        /// </summary>
        /// <param name="c">character</param>
        /// <returns>true,if c is line end-character</returns>
        private static bool IsEOLStart(char c)
        {
            return (c == '\r' || c == '\n');
        }

        #endregion
        #endregion
        #region Methods for creating tokens

        private GToken Create(byte type, object val, int iOffset, int iLen)
        {
            return new GToken(type, val,
                iOffset, m_iLine, iOffset - m_iLineStart, iLen);
        }

        private GToken Create(byte type, string val, int iPosInList, int iOffset, int iLen)
        {
            return new GToken(type, (object)PairH.Create(val, iPosInList),
                iOffset, m_iLine, iOffset - m_iLineStart, iLen);
        }

        private GToken CreateError(string stMsg, string stOrig, int iOffset, int iLen)
        {
            return Create(100, PairH.Create(stMsg, stOrig), iOffset, iLen);
        }

        
        /// <summary>
        /// Create PELTELOR-PosID(DIN66025)
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private static long CreateVarPosFromToken(GToken t)
        {

            // Columns are 0-based in tokens, but the position ID uses a 1-based column.
            Din66025Pos tmp = new Din66025Pos(t.m_iLine,
                (short)(t.m_iCol + 1));

            return tmp.ToPosID();
        }

        #endregion

        #region IEnumerable<GToken> Members

        public IEnumerator<GToken> GetEnumerator()
        {
            int i = 0;

            while (i != m_stText.Length)
            {
                char c = m_stText[i];

                // An open comment depth from an earlier chunk takes priority, so the text is
                // treated as comment until the brackets balance.
                if (c == '(' || c == '%' || m_iCommentDepth > 0)
                {
                    yield return ScanComment(m_stText, ref i);
                }
                else if (IsEOLStart(c))
                {
                    yield return ScanEOL(m_stText, ref i);

                    m_iLine++;
                    // i already points past the line break, so columns on the new line start at 0.
                    m_iLineStart = i;
                }
                else if (c == '/')
                {
                    yield return Create(14, null, i, 1);
                    i++;
                }
                else if (IsWS(c))
                {
                    yield return ScanWS(m_stText, ref i);
                }
                else if (IsAddressStart(c))
                {
                    yield return ScanAddress(m_stText, ref i);
                }
                else if (IsNumberStart(c))
                {
                    yield return ScanNumber(m_stText, ref i);
                }
                else if (IsVarExpStart(c))
                {
                    yield return ScanVarExp(m_stText, ref i);
                }
                else if (IsStringStart(c))
                {
                    yield return ScanString(m_stText, ref i);
                }
                else
                {
                    yield return CreateError(Strings.CkUnexpChar, c.ToString(), i, 1);

                    i++;
                }
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
    #endregion
}
