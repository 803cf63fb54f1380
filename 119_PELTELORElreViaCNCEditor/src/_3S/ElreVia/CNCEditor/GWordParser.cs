/*
 * Forms the second stage after the scanner, turning the token stream of a GScanner into elements:
 * words made of an address and its value, comments, newlines and error messages. A two-state
 * machine does the work. In INITIAL, an address token is held until a value token arrives in
 * ADDR_READ. White space is dropped in both states, and a pending slash is carried until the next
 * word consumes it or it is reported. Every error element is also added to the caller-supplied
 * list. The state lives in fields set only by the constructor, and the output always ends with a
 * newline element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{

    #region GWordParser (internal)

    internal class GWordParser: IEnumerable<GElem>
    {
        /// <summary>
        /// INITIAL means no address is pending. ADDR_READ means m_curAddr holds an address token
        /// waiting for its value.
        /// </summary>
        private enum State
        {
            INITIAL,
            ADDR_READ
        }

        #region Constructor

        public GWordParser(GScanner gsc, List<GMessage> errors)
        {
            if (gsc == null)
            {
                throw new ArgumentNullException("GWordParser");
            }

            m_gsc = gsc;

            m_state = State.INITIAL;
            m_curAddr = null;
            m_tSlash = null;
            m_bLastNewline = false;

            m_errors = errors;
        }

        #endregion

        #region IEnumerable<GElem> Members

        public IEnumerator<GElem> GetEnumerator()
        {
            foreach (GToken t in m_gsc)
            {
                // This flag is cleared for every token and set again only when a newline is
                // handled in INITIAL. After the loop it therefore tells whether the very last
                // token was a newline.
                m_bLastNewline = false;

                switch (m_state)
                {
                    case State.INITIAL:
                        {
                            foreach (GElem e in HandleTokenI(t))
                            {
                                yield return e;
                            }
                            break;
                        }

                    case State.ADDR_READ:
                        {
                            foreach (GElem e in HandleTokenA(t))
                            {
                                yield return e;
                            }
                            break;
                        }
                }
            }


            // Input that ends with an address still pending, such as text ending in "X", or with a
            // slash never followed by a word, is reported here because no later token will do it.
            if (m_state == State.ADDR_READ)
            {
                // last element is incomplete
                yield return CreateError(Strings.CkIncompleteWord,
                    m_curAddr.m_val.ToString(), m_curAddr.m_iLine, m_curAddr.m_iCol, m_curAddr.m_iLength);
            }
            else if (m_tSlash != null)
            {
                // create error message for superfluous slash
                yield return CreateError(Strings.CkUnexpSlash,
                    "/", m_tSlash.m_iLine, m_tSlash.m_iCol, m_tSlash.m_iLength);
            }

            // When the input did not end in a newline token, for example after trailing white
            // space, this adds a synthetic newline at position zero with length 0. A consumer that
            // splits on newlines, such as GSentenceParser, then still closes the last line.
            if (!m_bLastNewline)
            {
                // always add newline at the end
                yield return CreateEOL(0, 0, 0);
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Intialize state machine

        /// <summary>
        /// Handles a token while no address is pending and returns zero or more elements; only
        /// address tokens change the state.
        /// </summary>
        private List<GElem> HandleTokenI(GToken t)
        {
            Trace.Assert(m_state == State.INITIAL && m_curAddr == null);

            List<GElem> r = new List<GElem>();

            switch (t.m_iType)
            {
                case 12: // G
                case 13: // M
                case 15: // unspecified

                    m_curAddr = t;
                    m_state = State.ADDR_READ;
                    break;

                // A slash is kept until the next word. A second slash before that word is reported
                // as an error and replaces the first.
                case 14: // slash
                    if (m_tSlash != null)
                    {
                        // create error message for two slashes after another
                        r.Add(CreateError(Strings.CkUnexpTokenAfterSlash, 
                            "/", t.m_iLine, t.m_iCol, t.m_iLength));
                    }
                    m_tSlash = t;
                    break;

                case 17: // comment
                    if (m_tSlash != null)
                    {
                        // create error message for superfluous slash
                        r.Add(CreateError(Strings.CkUnexpTokenAfterSlash,
                            "(" + t.m_val.ToString() + ")",
                            t.m_iLine, t.m_iCol, t.m_iLength));

                        m_tSlash = null;
                    }
                    r.Add(CreateComment(t));
                    break;

                case 18: // newline

                    if (m_tSlash != null)
                    {
                        // create error message for superfluous slash
                        r.Add(CreateError(Strings.CkUnexpTokenAfterSlash, 
                            "\n", t.m_iLine, t.m_iCol, t.m_iLength));

                        m_tSlash = null;
                    }

                    m_bLastNewline = true;
                    r.Add(CreateEOL(t));
                    break;

                // Scanner errors carry their message and source text as a pair and are turned into
                // messages here.
                case 100: // error

                    r.Add(CreateError(t));
                    break;

            // Internal tokens

                // white space
                case 253: 
                    break;
                
                // unexpected address-token
                case 16:
                // Values without an address, such as numbers, variable expansions and strings, and
                // any unknown token type are reported using the text of the token's value.
                default:
                    r.Add(CreateError(Strings.CkUnexpToken,
                        t.m_val.ToString(), t.m_iLine, t.m_iCol, t.m_iLength));
                    break;
            }

            return r;
        }

        #endregion

        #region Address Read state machine

        /// <summary>
        /// Handles a token while an address is pending. A value token completes a word and consumes
        /// the pending slash.
        /// </summary>
        private List<GElem> HandleTokenA(GToken t)
        {
            Trace.Assert(m_state == State.ADDR_READ && m_curAddr != null);

            List<GElem> r = new List<GElem>();

            switch (t.m_iType)
            {
                case 10: // integral
                case 11: // fractional
                case 16: // variable expression
                case 19: // string
                    
                    r.Add(CreateWord(m_curAddr, t, m_tSlash));
                    
                    m_curAddr = null;
                    m_state = State.INITIAL;
                    m_tSlash = null;
                    break;

                case 100: // error
                    r.Add(CreateError(t));
                    
                    m_curAddr = null;
                    m_state = State.INITIAL;
                    m_tSlash = null;

                    break;

                // internal element
                case 253: // white space
                    // Skipping white space lets an address and its value be separated, so "X 10"
                    // still forms one word.
                    break;

                // Any other token, such as the second address in "X Y5", first reports the pending
                // address as incomplete. The token is then reprocessed in INITIAL, so Y starts a
                // new word rather than being lost.
                default:
                    // last token was incomplete
                    r.Add(CreateError(Strings.CkIncompleteWord, 
                        m_curAddr.m_val.ToString(),
                        m_curAddr.m_iLine, m_curAddr.m_iCol, m_curAddr.m_iLength));
                    
                    // end this state
                    m_curAddr = null;
                    m_state = State.INITIAL;
                    m_tSlash = null;

                    r.AddRange(HandleTokenI(t));
                    break;
            }

            return r;
        }

        #endregion

        #region Create GWords and other elements

        /// <summary>
        /// Strips the comment delimiters: the first character always, and the last only for a
        /// bracketed comment that is closed. Examples: "(abc)" has length 5 and gives "abc" of
        /// length 3. "%abc" and the unterminated "(abc" both also give "abc".
        /// </summary>
        private static GElem CreateComment(GToken t)
        {
            string val;
            {
                string stToken = (string)t.m_val;
                string stResult;

                int stLength = stToken.Length;

                // A comment either starts with '%' and runs to the end of the line, or it is
                // enclosed in brackets and may end unterminated at the end of the text. - So, we check,
                // if the comment ends with ')'.
                int iNewLeng = (stToken[0] == '(' && stToken[stLength-1] == ')') 
                    ? stLength - 2 : stLength - 1;

                stResult = stToken.Substring(1, iNewLeng);
                val = stResult;
            }
            
            return new GComment()
            {
                _strComment = val,
                _iSourceLine = t.m_iLine,
                _iColumnNumber = t.m_iCol,
                _iLength = t.m_iLength
            };
        }
		
        /// <summary>
        /// Also called with all zeros for the synthetic newline appended at the end of input.
        /// </summary>
        private static GElem CreateEOL(int iLine, int iCol, int iLen)
        {
            return new GCodeNL()
            {
                _iSourceLine = iLine,
                _iColumnNumber = iCol,
                _iLength = iLen
            };
        }
		
        private static GElem CreateEOL(GToken t)
        {
            Trace.Assert(t.m_iType == 18);

            return CreateEOL(t.m_iLine, t.m_iCol, t.m_iLength);
        }

        #endregion

        #region Create GElem for errors

        /// <summary>
        /// Every error is both appended to m_errors and returned, so it also appears in the element
        /// stream at its own position.
        /// </summary>
        private GElem CreateError(string stError, string stOrig,
            int iLine, int iCol, int iLen)
        {
            GMessage rs = new GMessage(stError, stOrig, 
                iLine, iCol, iLen, CNCMessageSeverity.ERROR);
            
            m_errors.Add(rs);
            return rs;
        }
        
        private GElem CreateError(GToken t)
        {
            Trace.Assert(t.m_iType == 100);

            Pair<string, string> errParts = (Pair<string, string>)t.m_val;
            return CreateError(errParts.first, errParts.second,
                t.m_iLine, t.m_iCol, t.m_iLength);
        }

        #endregion

        #region Create G-Code word

        /// <summary>
        /// Builds a word from an address token and a value token, then checks it. A negative
        /// integral N value becomes an error, and so does a slash before any address other than N.
        /// </summary>
        private GElem CreateWord(GToken addr, GToken val, GToken tSlash)
        {
            GWord r = null;

            char cAddr = (char)addr.m_val;
            
            switch (val.m_iType)
            {
                case 10: // integral
                    r = new GWord(cAddr, (int)val.m_val);
                    break;

                case 11: // float
                    r = new GWord(cAddr, (double)val.m_val);
                    break;

                case 16: // variable expansion
                    {
                        string stVarName = (string)val.m_val;
                        // Drops the enclosing '$' characters, so "$VAR$" becomes "VAR".
                        string name = stVarName.Substring(1, stVarName.Length - 2);
                        r = new GWord(cAddr, name);
                        break;
                    }

                case 19: // string
                    {
                        Pair<string, int> namePos = (Pair<string, int>)val.m_val;
                        string name = namePos.first;
                        // The word keeps the pair of quoted text and the scanner's count of
                        // collected strings, which is the 1-based index of this string.
                        r = new GWord(cAddr, namePos);
                        break;
                    }
                
                default:
                    Trace.Fail("Internal error");
                    break;
            }

            // Set position information
            r._iSourceLine = addr.m_iLine;
            r._iColumnNumber = addr.m_iCol;
            // The length spans from the address to the end of the value, including any white space
            // between. For "X 123" with X at column 4 and 123 at column 6, it is 6 + 3 - 4 = 5.
            r._iLength =  val.m_iCol + val.m_iLength - addr.m_iCol;

            if (r.Address == 'N' && r.Type == GVType.INT && r.IntValue < 0)
            {
                return CreateError(Strings.CkNegSenNum, r.GetTextRepresentation(), 
                    r._iSourceLine, r._iColumnNumber, r._iLength);
            }

            // Process slash
            if (tSlash != null)
            {
                if (r.Address != 'N')
                {
                    return CreateError(Strings.CkSlashNotFollowedByN, "", 
                        r._iSourceLine, r._iColumnNumber, r._iLength);
                }

                // apply step size suppression
                if (r.Type == GVType.INT || r.Type == GVType.REAL)
                {
                    int iVal = GWord.GetIValue(r);
                    // This applies only to INT or REAL N values after a slash. The value is read
                    // back as an integer and replaced by the result of
                    // GHelpers.StepSuppressNumber.
                    r.IntValue = GHelpers.StepSuppressNumber(iVal);
                }
            }

            return r;
        }

        #endregion

        #region Private fields

        GScanner m_gsc;

        State m_state;
        GToken m_curAddr;
        GToken m_tSlash;
        bool m_bLastNewline;

        /// <summary>
        /// Owned by the caller; it receives every error created by this parser.
        /// </summary>
        List<GMessage> m_errors;

        #endregion
    }

    #endregion
}
