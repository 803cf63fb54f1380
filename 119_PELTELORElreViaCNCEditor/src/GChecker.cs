using System.Collections.Generic;
using System;
using System.Diagnostics;


namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// This class checks the correctness of a given object hierarchy of CNC programs.
    /// </summary>
    static class GChecker
    {
        #region Constants

        // =======================================================================
        // The ValidCodes array contains the codes of all G functions that cannot
        // be replaced by simpler ones. E.g., G0 can be omitted if there are no 
        // addresses, or if all addresses except those after one initial G are
        // blanks. But, e.g., G4 is always needed, since it has no parameters.

        private static readonly int[] s_validCodes = new int[] {
            0 , 1 , 2 , 3 , 4 , 5 , 6 , 
            8, 9 , 10 , 15, 16 , 17 , 
            18 , 19 , 20 , 36 , 37 , 38 , 
            39 , 40 , 41 , 42 , 50 , 51 , 
            52 , 53 , 54 , 55 , 56 , 60 , 61 , 
            70 , 71 , 75 , 90 , 91 , 92 , 98 , 99
        };

        #endregion

        #region checking functions

        /// <summary>
        /// Check a program on its correctness regarding legal combinations 
        /// of words and sentences, and legal words with correct 
        /// types and parameter ranges.
        /// </summary>
        public static void CheckProgram (GProgram prog, GHelpers.PreProcState ppState, Version verCompiler, CNCCompileMode cncCompileMode)
        {
        	// Per-sentence checks run first. The missing-target pass below only considers jumps
        	// whose target number never matched any sentence's N word.
        	Trace.Assert (prog != null);
            
            // check for missing jump targets
            Dictionary<int, JS> jumps = CreateJumps(prog.Sentences);
            
            foreach ( GSentence sentence in prog.Sentences ) {
                CheckSentence(sentence, ppState, verCompiler, cncCompileMode, prog.Messages);
                // This shrinks the jumps dictionary as a side effect. A target found once is
                // marked done, and a target found a second time is reported as ambiguous and
                // removed, so the loop below skips it.
                CheckJumpTarget(sentence , jumps , prog.Messages);
            }            

            foreach (int lineno in jumps.Keys)
            {
                JS jmp = jumps[lineno];
                // Entries still not done were never matched by any N word. Every G20 that refers
                // to such a target gets its own error.
                if (!jmp.bDone)
                {
                    foreach (GWord gw in jmp.gws)
                    {
                        prog.Messages.Add(CreateErr(Strings.CkMissingJumpTarget, gw));
                    }
                }
            }
        }

        /// <summary>
        /// Check a sentence for consistency.
        /// </summary>
        private static void CheckSentence(GSentence s, GHelpers.PreProcState ppState, Version verCompiler, CNCCompileMode cncCompileMode, List<GMessage> msgs)
		{
            // Each check only appends messages and none returns early for the whole sentence. A
            // single sentence can therefore collect errors from several checks.
            CheckOrderNGM(s, msgs);
			CheckGCode(s, msgs);
			CheckTypes(s, msgs);
			CheckWordMultiplicity(s, msgs);
			CheckRanges(s, verCompiler, msgs);
            CheckHFunctions(s, msgs);
			CheckG54G55G56(s, msgs);
			CheckPreProcState(s, ppState, msgs);
			CheckArc(s, msgs);
			CheckVars(s, msgs);
            // E-word sign checks and the G75 warning apply only when the target compiler is at
            // least the shown version. Older compilers get no such messages.
            if (verCompiler >= new Version(3, 4, 2, 0))
                CheckEWords(s, msgs);
            if (verCompiler >= new Version(3, 5, 4, 0))
                CheckG75(s, cncCompileMode, msgs);
		}

		/// <summary>
		/// Check that the sentence number of a sentence is in a given list,
		/// which is successively shortened, until only elements are left that
		/// lead to errors. These are then sorted out in CheckProgram.
		/// </summary>
        private static void CheckJumpTarget(GSentence s , Dictionary<int , JS> jumps , List<GMessage> msgs)
		{
			int nInd = GHelpers.FindFirstWord(s.Elems , 'N');
			if (nInd != -1)
			{
				GWord gw = s.Elems[nInd] as GWord;
				// N words holding a variable expression have no fixed number, so they can neither
				// satisfy nor duplicate a jump target.
				if (gw.Type != GVType.VAREXP)
				{
					int iLine = GHelpers.ReadSentenceNumber(gw);
					if (jumps.ContainsKey(iLine))
					{
						JS jmp = jumps[iLine];
						// A second sentence with the same number makes every jump to it ambiguous.
						// Removing the entry stops a third occurrence from reporting the same
						// jumps again.
						if (jmp.bDone)
						{
							foreach (GWord gw2 in jmp.gws)
							{
								msgs.Add(CreateErr(Strings.CkAmbiguousJumpTarget, gw2));
							}
							jumps.Remove(iLine);
						}
						else
						{
							jmp.bDone = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Check that a geometry sentence has an N-Word, and that G/M words follow
		/// N words, which follow only blanks.
		/// </summary>
        private static void CheckOrderNGM(GSentence s , List<GMessage> msgs)
        {
            if (GHelpers.NeedsLineNumber(s))
            {
                // NeedsLineNumber is expected to hold only for sentences that contain at least one
                // word. The first word must then be the N word.
                int iInd = GHelpers.FindFirstWord(s.Elems);
                Trace.Assert(iInd != -1);
                GWord gw = s.Elems[iInd] as GWord;
                if (gw.Address != 'N')
                {
                    msgs.Add(CreateErr(Strings.CkMissingN, gw));
                    return;
                }
                if (s.Type == GSentence.Category.M || 
                    s.Type == GSentence.Category.G)
                {
                    char cAddr = ((s.Type == GSentence.Category.M) ? 'M' : 'G');
                    // A G sentence with no explicit G word has nothing to check for order, so the
                    // N-only form is accepted here.
                    if (cAddr == 'G' && GHelpers.FindFirstWord(s.Elems , 'G') == -1)
                    {
                        return;
                    }
                    bool bAddrFound = false;
                    bool bErrorFound = false;
                    int i = iInd + 1;  // start after the N
                    // Only words are inspected, so non-word elements such as blanks between N and
                    // the G/M word are skipped. The first word after N decides the outcome: the
                    // expected address ends the scan cleanly, and any other address is an error.
                    while (i < s.Elems.Count && !bAddrFound && !bErrorFound)
                    {
                        GWord gw2 = s.Elems[i] as GWord;
                        if (gw2 != null)
                        {
                            if (gw2.Address == cAddr)
                            {
                                bAddrFound = true;
                            }
                            else
                            {
                                bErrorFound = true;
                            }
                        }
                        i++;
                    }
                    if (bErrorFound)
                    {
                        string stMsg = String.Format(Strings.CkGNNotAtBeginning , cAddr);
                        // i has already been advanced past the offending word, so i - 1 points
                        // back at it.
                        msgs.Add(CreateErr (stMsg , s.Elems[i - 1] as GWord));
                    }
                }
            }
        }

        /// <summary>
        /// Check the G-Function codes for legal values.
        /// </summary>
		private static void CheckGCode(GSentence s , List<GMessage> msgs)
        {
            if (s.Type == GSentence.Category.G)
            {
                int iInd = GHelpers.FindFirstWord(s.Elems , 'G');
                if (iInd != -1)
                { // GFunction
                    GWord gw = s.Elems[iInd] as GWord;
                    // Variable expressions and strings have no code value at check time, so they
                    // are not checked against the valid-code list.
                    if (gw.Type != GVType.VAREXP && gw.Type != GVType.STRING)
                    {
                        int iCode = GWord.GetIValue(gw);
                        if (!IsIn(iCode , s_validCodes))
                        {
                            string stMsg = String.Format(Strings.CkUnknownGCode , iCode);
                            msgs.Add(CreateErr(stMsg , gw));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check the words of a sentence for correct types, e.g. integer G-codes,
        /// double parameters, etc.
        /// </summary>
        private static void CheckTypes(GSentence s , List<GMessage> msgs)
        {
            foreach (GWord gw in GHelpers.Words(s.Elems))
            {
                if (!CorrectType(gw, s))
                {
                    msgs.Add(CreateErr(Strings.CkInvType, gw));
                }
            }
        }

		/// <summary>
		/// Check that the multiplicity of words in a sentence is within the
		/// allowed ranges 0..1 or 1..1.
		/// </summary>
		private static void CheckWordMultiplicity(GSentence s , List<GMessage> msgs)
        {
            // The array is indexed by address slot, so both plain and extended words are counted
            // per address. AddrNum asserts on an address that is not in either table.
            int[] iOccs = new int[WordLimits.NumAddrs];
            foreach (GWord gw in GHelpers.Words(s.Elems))
            {
                iOccs[WordLimits.AddrNum(gw.Address)]++;
            }
            {
                {
                    WordLimits wlim = GetWLims(s);
                    // A sentence whose code has no limits entry is not checked for multiplicity,
                    // so an unknown G code only produces the CheckGCode error.
                    if (wlim != null)
                    {
                        for (int i = 0; i != WordLimits.NumAddrs; i++)
                        {
                            if (iOccs[i] < wlim.GetMinNum(i))
                            {
                                char cAddr = WordLimits.AddrChar(i);
                                string stMsg = String.Format
                                    (Strings.CkReqWordMissing, cAddr);
                                // A missing word has no position of its own, so the error spans
                                // the whole sentence.
                                msgs.Add(CreateErr(stMsg , s));
                            }
                            else if (iOccs[i] > wlim.GetMaxNum(i))
                            {
                                char cAddr = WordLimits.AddrChar(i);
                                // The error is placed on the last occurrence, because that is the
                                // first word past the allowed count.
                                int iLast = GHelpers.FindLastWord(s.Elems, cAddr);
                                Trace.Assert(iLast != -1);
                                GWord gw = s.Elems[iLast] as GWord;
                                string stMsg;
                                // A maximum of 0 means the address is not allowed at all in this
                                // sentence type, and a maximum of 1 means it is allowed once.
                                // Higher limits get a generic message.
                                if (wlim.GetMaxNum(i) == 0) {
                                    stMsg = String.Format(Strings.CkInvWord, GWord.CharRep(cAddr));
                                }
                                else if (wlim.GetMaxNum(i) == 1) {
                                    stMsg = String.Format(Strings.CkWordOnlyOnce, GWord.CharRep(cAddr));
                                }
                                else {
                                    stMsg = Strings.CkWordTooOften;
                                }
                                msgs.Add(CreateErr(stMsg, gw));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check the values of the words of a sentence for legal ranges.
        /// </summary>
        private static void CheckRanges(GSentence s, Version verCompiler, List<GMessage> msgs)
        {
            // G16 only needs the direction I/J/K to be nonzero, so it returns before the
            // per-address range checks below.
            if (s.Type == GSentence.Category.G && s.Value == 16)
            {
                // the sum of the magnitudes of I, J and K must not vanish
                double dMagnitude = 0;
                bool bVarExp = false;
                foreach (GWord gw in GHelpers.Words(s.Elems))
                {
                    if (gw.Address == 'I' || gw.Address == 'J' || gw.Address == 'K')
                    {
                        // Once any of I, J or K is a variable expression, the sum cannot be known.
                        // The magnitude is held at 0, and the final check is then skipped through
                        // bVarExp.
                        bVarExp = bVarExp || gw.Type == GVType.VAREXP;
                        if (bVarExp)
                        {
                            dMagnitude = 0;
                        }
                        else
                        {
                            dMagnitude += Math.Abs(GWord.GetDValue(gw));
                        }
                    }
                }
                // This is a sum of absolute values, so I=0, J=0, K=5e-8 gives 5e-8 and is still
                // rejected as vanishing. Any single component of at least 1e-7 passes.
                if (!bVarExp && dMagnitude < 1e-07)
                {
                    msgs.Add(CreateErr(Strings.CkMagnitudeTooSmall, s));
                }
                return;
            }

            foreach (GWord gw in GHelpers.Words(s.Elems))
            {
                // Variable expressions are evaluated only at run time, so no range check is
                // possible here.
                if (gw.Type == GVType.VAREXP)
                    continue;

                switch (gw.Address)
                {
                    case 'H':
                        {
                            int iH = GWord.GetIValue(gw);
                            // H must be nonzero and fit the 16-bit signed range magnitude, so
                            // 32767 and -32767 pass, while 0 and 32768 fail.
                            if (iH == 0 || Math.Abs(iH) > 32767)
                            {
                                msgs.Add(CreateErr(Strings.CkHRange, gw));
                            }
                        }
                        break;

                    case 'O':
                        // For G38/G39 the O word is a feature bit number from 0 to 31. For G36/G37
                        // it is not range-checked here. For other G sentences it is a position
                        // along the path in [0, 1].
                        if (s.Type == GSentence.Category.G && (s.Value == 38 || s.Value == 39))
                        { // feature bit number
                            int iBit = GWord.GetIValue(gw);
                            if (iBit < 0 || iBit > 31)
                            {
                                msgs.Add(CreateErr(Strings.CkFeatureBitRange, gw));
                            }
                        }
                        else if (s.Type == GSentence.Category.G && s.Value != 36 && s.Value != 37)
                        { // position relative to the path
                            double dPos = GWord.GetDValue(gw);
                            if (dPos < 0 || dPos > 1)
                            {
                                msgs.Add(CreateErr(Strings.CkHPosRange, gw));
                            }
                        }
                        break;

                    case 'R':
                        if (s.Type == GSentence.Category.G && (s.Value == 8 || s.Value == 9))
                        {
                            double dRatio = GWord.GetDValue(gw);
                            if (dRatio < 0 || dRatio > 1)
                            {
                                msgs.Add(CreateErr(Strings.CkRatioRange, gw));
                            }
                        }
                        break;

                    case 'S':
                        {
                            // The sign of S is ignored, so -7 is treated like 7. S3 is allowed but
                            // warned about in 3D mode.
                            int iS = Math.Abs(GWord.GetIValue(gw));
                            if (iS != 0 && iS != 3 && iS != 7 && iS != 8 &&
                                iS != 9 && iS != 10 && iS != 11)
                            {
                                msgs.Add(CreateErr(Strings.CkInvS, gw));
                            }
                            else if (iS == 3 && s.Mode3D)
                            {
                                msgs.Add(CreateWrn(Strings.CkS3, gw));
                            }
                        }
                        break;

                    case 'F':
                        if (verCompiler >= new Version(3, 4, 1, 0))
                        {
                            if (GWord.GetDValue(gw) <= 0)
                            {
                                msgs.Add(CreateErr(Strings.CkNonPosPathVel, gw));
                            }
                        }
                        break;

                    case 'E':
                        if (verCompiler >= new Version(3, 4, 1, 0))
                        {
                            if (Math.Abs(GWord.GetDValue(gw)) < Decoder.g_fSMC_CNC_EPS_RELUCTANT)
                            {
                                msgs.Add(CreateErr(Strings.CkAccDecTooSmall, gw));
                            }
                        }
                        break;

                    case 'L':
                        // The L range 4..12 is checked only for literal integers in G70/G71. Real
                        // values are rejected by CorrectType, and variable expressions are skipped
                        // above.
                        if (gw.Type == GVType.INT && s.Type == GSentence.Category.G &&
                            (s.Value == 70 || s.Value == 71) &&
                            (gw.IntValue < 4 || gw.IntValue > 12))
                        {
                            msgs.Add(CreateErr(Strings.CkG70_71_LNotInRange, gw));
                        }
                        break;

                    case '\u00B2':
                    case '\u00B3':
                    case '\u00B4':
                    case '\u00C1':
                    case '\u00C2':
                    case '\u00C6':
                    case '\u00C7':
                    case '\u00C8':
                        // For these addresses negative values are errors, and values in [0,
                        // epsilon) are too small. Exactly 0 is reported as too small too.
                        if (GWord.GetDValue(gw) < 0)
                        {
                            msgs.Add(CreateErr(Strings.CkPerNeg, gw));
                        }
                        else if (Math.Abs(GWord.GetDValue(gw)) < Decoder.g_fSMC_CNC_EPS_RELUCTANT)
                        {
                            msgs.Add(CreateErr(Strings.CkPerTooSmall, gw));
                        }
                        break;

                    case '\u00CC':
                    case '\u00CD':
                    case '\u00CE':
                    case '\u00D1':
                    case '\u00DB':
                    case '\u00DC':
                    case '\u00E0':
                    case '\u00E1':
                    case '\u00E2':
                    case '\u00E5':
                        {
                            double dAbs = Math.Abs(GWord.GetDValue(gw));
                            // Unlike the group above, exactly 0 is accepted here, and only nonzero
                            // magnitudes below epsilon are rejected.
                            if (dAbs > 0 && dAbs < Decoder.g_fSMC_CNC_EPS_RELUCTANT)
                            {
                                msgs.Add(CreateErr(Strings.CkAccDecTooSmall, gw));
                            }
                            if (s.Mode3D && gw.Address == '\u00E5')
                            {
                                msgs.Add(CreateWrn(Strings.CkExtVelAccDecZ3D, gw));
                            }
                        }
                        break;

                    case '\u00E6':
                    case '\u00E7':
                    case '\u00E8':
                    case '\u00EB':
                    case '\u00F5':
                    case '\u00F6':
                    case '\u00FA':
                    case '\u00FB':
                    case '\u00FC':
                    case '\u00FF':
                        if (GWord.GetDValue(gw) < 0)
                        {
                            msgs.Add(CreateErr(Strings.CkNegativeExtendedVel, gw));
                        }
                        if (s.Mode3D && gw.Address == '\u00FF')
                        {
                            msgs.Add(CreateWrn(Strings.CkExtVelAccDecZ3D, gw));
                        }
                        break;
                }
            }
        }
        
        #region helper structure WordLimits and its initializer

        /// <summary>
        /// A structure that contains the minimal and maximal numbers for each
        /// of the plain and extended addresses, for a given G- or M-function code.
        /// </summary>
        private class WordLimits
        {
            // =======================================================================
            // Constants and members

            private const string s_stAddrs = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            /// <summary>
            /// The order of these entries fixes the slot numbers used in every min/max array, so
            /// inserting an entry shifts all later slots. The separating blanks must stay one
            /// character wide, because AddrNum and AddrChar step through the string in threes.
            /// </summary>
            private const string s_stExtAddrs = "PA PB PC PP PQ PU PV PW " +
                "EA EB EC EF EP EQ EU EV EW EZ FA FB FC FF FP FQ FU FV FW FZ";

            // a code is -2 for plain words (no G, no M), -1 for M Functions, or
            // the number of a G Function from the list ValidCodes
            private int m_iCode;
            private int[] m_iMinNum;
            private int[] m_iMaxNum;

            // =======================================================================
            // Constructor

            /// <summary>
            /// WordLimits constructor. There are no default parameters to force specifying
            /// the ranges per function attribute.
            /// </summary>
            public WordLimits(int iCode, int[] iMinNum, int[] iMaxNum)
            {
                // paranoia checking of parameters
                Trace.Assert(iCode == -3 || iCode == -2 || iCode == -1 || IsIn(iCode, s_validCodes));
                Trace.Assert(iMinNum.Length == NumAddrs);
                Trace.Assert(iMaxNum.Length == NumAddrs);
                for (int i = 0; i != NumAddrs; i++)
                {
                    // Every minimum must lie between 0 and its maximum, so a limits entry can
                    // never demand more words than it allows.
                    Trace.Assert(0 <= iMinNum[i] && iMinNum[i] <= iMaxNum[i]);
                }
                m_iCode = iCode;
                m_iMinNum = iMinNum;
                m_iMaxNum = iMaxNum;
            }

            // =======================================================================
            // Properties

            public static int NumAddrs
            {
                get
                {
                    // NumAddrs is 26 plain letters plus one slot per extended address. Each
                    // extended entry takes three characters ("PA "), and the +1 accounts for the
                    // missing trailing blank. With 28 entries the string is 83 characters long, so
                    // (83 + 1) / 3 = 28 and NumAddrs = 54.
                    return s_stAddrs.Length + (s_stExtAddrs.Length + 1) / 3;
                }
            }

            public int Code
            {
                get 
                { 
                    return m_iCode; 
                }
            }

            public int GetMinNum(int i)
            {
                return m_iMinNum[i];
            }

            public int GetMaxNum(int i)
            {
                return m_iMaxNum[i];
            }

            // =======================================================================
            // Private Helpers

            public static int AddrNum(char cAddr)
            {
                // Plain addresses are single characters below 178. Anything from 178 up is an
                // extended address, which GWord.CharRep turns back into its two-letter form for
                // the lookup.
                if (cAddr < 178)
                {
                    int ret = s_stAddrs.IndexOf(cAddr);
                    Trace.Assert(ret != -1);
                    return ret;
                }
                else
                {
                    string stAddr = GWord.CharRep(cAddr);
                    int ret = s_stExtAddrs.IndexOf(stAddr);
                    // IndexOf must land on a multiple of three so that a match is a whole
                    // two-letter entry. A match spanning a blank and the next entry's first letter
                    // would fail this check. ret / 3 then gives the entry's position, for example
                    // "PC" at 6 gives slot 26 + 2 = 28.
                    Trace.Assert(ret != -1 && ret % 3 == 0);
                    return s_stAddrs.Length + ret / 3;
                }
            }

            public static char AddrChar(int i)
            {
                if (i < s_stAddrs.Length)
                {
                    return s_stAddrs[i];
                }
                else
                {
                    // This inverts AddrNum for the extended range. Slot 28 gives (28 - 26) * 3 =
                    // 6, and the two characters at index 6 are "PC".
                    int iInd = (i - s_stAddrs.Length) * 3;
                    string stExt = s_stExtAddrs.Substring(iInd , 2);
                    return ExtendedChar(stExt);
                }
            }

            public static char ExtendedChar(string sExt)
            {
                return GWord.AddrChar(sExt);
            }
        }

        #region Initialization of the Limit Structures

        // Syntactic sugar for constructing a WordLimits instance
        private static WordLimits Lims(int iCode, int[] iMinNum , int[] iMaxNum)
        {
            return new WordLimits(iCode , iMinNum , iMaxNum);
        }

        /// <summary>
        /// Constructs an int array with entries corresponding to each 
        /// addressed based on the occurrences of the addressed in a string.
        /// </summary>
        private static int[] Arr(string stAddrs)
        {
            int[] ret = new int[WordLimits.NumAddrs];
            foreach (char c in stAddrs)
            {
                // Each occurrence adds one, so a letter repeated in the string allows that many
                // words. For example "HHH" permits up to three H words and "SSSSSS" up to six S
                // words.
                ret[WordLimits.AddrNum(c)]++;
            }
            return ret;
        }

        /// <summary>
        /// Constructs an int array with entries corresponding to each addressed based on 
        /// the occurrences of the addressed in two strings. 
        /// The first string contains the normal single characters. 
        /// The second string contains all  addresses with two 
        /// characters, separated by blanks.
        /// </summary>
        private static int[] Arr(string stAddrs , string stExtAddrs)
        {
            int[] ret = Arr(stAddrs);
            foreach (string stAddr in stExtAddrs.Split(' '))
            {
                // Each blank-separated token is converted to its extended character and counted
                // once. A token repeated in the string therefore raises the allowed maximum, for
                // example "EA EA" permits two EA words.
                ret[WordLimits.AddrNum(WordLimits.ExtendedChar(stAddr))]++;
            }
            return ret;
        }
        #endregion

        #endregion

        #region Helpers for finding words

        private static WordLimits GetWLims(GSentence s)
        {
            // G sentences use their G code as the lookup key, matching the Code values in
            // s_limits.
            int iWho; // -1 for M, -2 for "rest"
            if (s.Type == GSentence.Category.OTHER) 
            {
                iWho = -2;
            }
            else if (s.Type == GSentence.Category.M) 
            {
                iWho = -1;
            }
            else 
            {
                iWho = s.Value;
            }
            return GetWLims(iWho);
        }

        private static WordLimits GetWLims(int iCode)
        {
            foreach (WordLimits wlim in s_limits)
            {
                if (wlim.Code == iCode)
                {
                    return wlim;
                }
            }
            // When this returns null, the multiplicity check is skipped for the sentence.
            return null;
        }
        #endregion

        #region helper structure for jump targets and its helpers

        /// <summary>
        /// This structure represents a jump target in the NC program.
        /// It is used for checking whether multiple sentences have the
        /// same sentence number.
        /// </summary>
        private class JS
        {
        	public List<GWord> gws;
        	public bool bDone;
        	
        	public JS(GWord gw_)
        	{
        		gws = new List<GWord>();
        		gws.Add(gw_);
        		bDone = false;
        	}
        }

		/// <summary>
		/// Iterate through a set of sentences and create for each sentence having N
		/// an element in the dictionary. If a key exists twice, each object in the
		/// list will be a target of a jump command with invalid jump target.
		/// </summary>
        private static Dictionary<int, JS> CreateJumps(IEnumerable<GSentence> sentences)
        {
        	Dictionary<int, JS> dict = new Dictionary<int, JS>();
            foreach (GSentence s in sentences)
            {
                if (s.Type == GSentence.Category.G && s.Value == 20)
                {  // is Jump
                    int iInd = GHelpers.FindFirstWord(s.Elems , 'L');
                    if (iInd != -1)
                    {
                        GWord gw1 = s.Elems[iInd] as GWord;
                        // Only literal jump targets can be matched against N words. Computed
                        // targets are not tracked at all.
                        if (gw1.Type != GVType.VAREXP && gw1.Type != GVType.STRING)
                        {
                            int iNewLine = GHelpers.ReadSentenceNumber(gw1);
                            if (dict.ContainsKey(iNewLine))
                            {
                            	// Several jumps to the same target share one entry, so each of
                            	// them gets a message if the target turns out missing or
                            	// ambiguous.
                            	dict[iNewLine].gws.Add(gw1);
                            }
                            else
                            {
                            	dict.Add(iNewLine , new JS(gw1));
                            }
                        }
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Check the H-Functions and they positions in a Sentence
        /// </summary>
        private static void CheckHFunctions(GSentence s, List<GMessage> msgs)
        {
            int counter = 0;
            string stErrMsg = "";
            GWord gwErrPos = null;

            // only geometry sentences are checked
            if (GHelpers.IsGeoElem(s))
            {
                // loop over all words
                foreach (GWord gw in GHelpers.Words(s.Elems))
                {
                    char cAddr = gw.Address;
                    // This state machine expects every L or O word to directly follow an H word.
                    // State 0 is waiting for H, state 1 has just seen H, and state -1 holds a
                    // pending error.
                    switch (counter)
                    {
                        case 0: // beginning of loop, words before HXY were read
                            if (cAddr == 'H')
                            { // found HXY
                                counter = 1;
                            }
                            else if (cAddr == 'L' || cAddr == 'O')
                            { // fount L or O
                                stErrMsg = Strings.CkMissingHWord;
                                gwErrPos = gw;
                                counter = -1;
                            }
                            break;

                        case 1: // H was read before 
                            if (cAddr == 'L' || cAddr == 'O')
                            { // fount L or O
                                counter = 0;
                            }
                            else
                            { // H must be followed by L or O
                                stErrMsg = Strings.CkExpectedHPos;
                                gwErrPos = gw;
                                counter = -1; 
                            }
                            break;

                        case -1: // error
                            // In state -1 the pending error is reported on the word that caused
                            // it, and the current word is then examined as in state 0.
                            msgs.Add(CreateErr(stErrMsg , gwErrPos));
                            counter = 0;
                            stErrMsg = "";
                            gwErrPos = null;
                            goto case 0;
                    }
                }

                // was the end of the loop reach with counter <> 0
                if (counter != 0)
                {
                    if (gwErrPos != null)
                    {
                        msgs.Add(CreateErr(stErrMsg, gwErrPos));
                    }
                    else
                    {
                        // Ending in state 1 means a trailing H with no following L or O. There is
                        // no word to point at, so the whole sentence is marked.
                        msgs.Add(CreateErr(Strings.CkExpectedHPos, s));
                    }
                }
            }
        }

        /// <summary>
        /// G54-G56 requires at least one word from A,B,C,P,Q,U,V,W,X,Y,Z
        /// </summary>
        private static void CheckG54G55G56(GSentence s, List<GMessage> msgs)
        {
            if (s.Type == GSentence.Category.G && (s.Value == 54 || s.Value == 55 || s.Value == 56))
            {
                int iParam = 0;
                foreach (GWord gw in GHelpers.Words(s.Elems))
                {
                    switch (gw.Address)
                    {
                        case 'A':
                        case 'B':
                        case 'C':
                        case 'P':
                        case 'Q':
                        case 'U':
                        case 'V':
                        case 'W':
                        case 'X':
                        case 'Y':
                        case 'Z':
                            iParam++;
                            break;
                    }
                }
                if (iParam == 0)
                {
                    msgs.Add(CreateErr(Strings.CkMissingParams, s));
                }
            }
        }
        
        /// <summary>
        /// Check the preprocessors for illegal enabling states
        /// </summary>
        private static void CheckPreProcState(GSentence s, GHelpers.PreProcState ppState, List<GMessage> msgs)
        {
            if (s.Type == GSentence.Category.G)
            {
                string stPre = "";
                switch (s.Value)
                {
                    case 41:
                    case 42:
                        // PreProcState is a flag set, so each case tests only its own bit. An
                        // inactive preprocessor gives a warning, not an error.
                        if ((ppState & GHelpers.PreProcState.ToolCorr) == 0)
                        {
                            stPre = "SMC_ToolCorr";
                        }
                        break;

                    case 51:
                        if ((ppState & GHelpers.PreProcState.SmoothPath) == 0)
                        {
                            stPre = "SMC_SmoothPath";
                        }
                        break;

                    case 52:
                        if ((ppState & GHelpers.PreProcState.RoundPath) == 0)
                        {
                            stPre = "SMC_RoundPath";
                        }
                        break;

                    case 61:
                        if ((ppState & GHelpers.PreProcState.AvoidLoop) == 0)
                        {
                            stPre = "SMC_AvoidLoop";
                        }
                        break;
                }
                if (stPre != "")
                {
                    string stMsg = string.Format(Strings.CkPreProcInactive, stPre);
                    msgs.Add(CreateWrn(stMsg, s));
                }
            }
        }

        /// <summary>
        /// Check for valid combinations of the arc command.
        /// </summary>
        private static void CheckArc(GSentence s, List<GMessage> msgs)
        {
            if (s.Type == GSentence.Category.G)
            {
                if (s.Value == 2 || s.Value == 3)
                {
                    // collect certain parameters:
                    bool haveR = false;
                    bool haveIJ = false;
                    bool haveK = false;
                    bool haveT = false;
                    foreach (GElem e in s.Elems)
                    {
                        GWord gw = e as GWord;
                        if (gw != null)
                        {
                            switch (gw.Address)
                            {
                                // The continue statements move to the next element. Any address
                                // not listed here, such as X or Y, falls out of the switch and is
                                // ignored.
                                case 'S': // ignore S - it is handled separately
                                    continue;
                                case 'R':
                                    haveR = true;
                                    continue;
                                case 'I':
                                case 'J':
                                    haveIJ = true;
                                    continue;
                                case 'K':
                                    haveK = true;
                                    continue;
                                case 'T':
                                    haveT = true;
                                    continue;
                            }
                        }
                    }
                    bool haveC = (s.Mode3D) ? (haveIJ || haveK) : haveIJ;
                    bool haveApex = (s.Mode3D) ? haveT : (haveK || haveT);
                    // An arc needs either a centre or a radius. Centre together with radius only
                    // gives a warning, but an apex together with a radius is an error.
                    if (!haveC && !haveR)
                    {
                        msgs.Add(CreateErr(Strings.CkArcNoCNoR, s));
                    }
                    if (haveApex)
                    {
                        if (haveR) 
                        {
                            msgs.Add(CreateErr(Strings.CkArcApexAndR, s));
                        }
                    }
                    if (haveC)
                    {
                        if (haveR)
                        {
                            msgs.Add(CreateWrn(Strings.CkArcCAndR, s));
                        }
                    }
                    if (!s.Mode3D)
                    {
                        if (haveK)
                        {
                            if (haveT)
                            {
                                msgs.Add(CreateWrn(Strings.CkArcKAndT, s));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Don't mix E-blocks with conflicting signs. Such commands always lead to
        /// a fault. Neither mix signless words (E, EA, EB, EC, EF, EP, EQ, EU, EV, EW)
        /// with signed words.
        /// </summary>
        private static void CheckEWords(GSentence s, List<GMessage> msgs)
        {
            if (s.Type != GSentence.Category.G)
                return;

            char[] addrs = new char[] {GWord.AddrChar("E"),
                        GWord.AddrChar("EA"),
                        GWord.AddrChar("EB"),
                        GWord.AddrChar("EC"),
                        GWord.AddrChar("EF"),
                        GWord.AddrChar("EP"),
                        GWord.AddrChar("EQ"),
                        GWord.AddrChar("EU"),
                        GWord.AddrChar("EV"),
                        GWord.AddrChar("EW")};
            Dictionary<char, List<GWord>> ewords = new Dictionary<char, List<GWord>>();

            foreach (GElem e in s.Elems)
            {
                GWord gw = e as GWord;
                if (gw != null && Array.IndexOf(addrs, gw.Address) != -1)
                {
                    AddToList(ewords, gw.Address, gw);
                }
            }
            foreach (KeyValuePair<char, List<GWord>> addr_n_gw in ewords)
            {
                List<GWord> gws = addr_n_gw.Value;
                // Only exact pairs are compared. Single words and three or more of one kind are
                // left to the multiplicity check.
                if (gws.Count == 2)
                { // two E's of the same kind
                    Nullable<int> x = GetSign(gws[0]);
                    Nullable<int> y = GetSign(gws[1]);
                    // A null sign means a variable expression or a string, whose sign is unknown.
                    // Those pairs are not reported unless the other word is literally zero.
                    if ((x.HasValue && x.Value == 0) || (y.HasValue && y.Value == 0))
                    { // multiple zeros are always wrong, except with E
                        // Plain E is exempt, so two E words are allowed even when one of them is
                        // zero.
                        if (addr_n_gw.Key != 'E')
                        {
                            string msg = string.Format(Strings.CkEMultipleZeros_1, GWord.CharRep(addr_n_gw.Key));
                            msgs.Add(CreateErr(msg, s));
                        }
                    }
                    else if (x.HasValue && y.HasValue && x.Value == y.Value)
                    { // two E's with the same signs
                        string msg = string.Format(Strings.CkESameSign_1, GWord.CharRep(addr_n_gw.Key));
                        msgs.Add(CreateErr(msg, s));
                    }
                }
                // warning for mixing signless and signed E's is in the documentation only.
            }
        }
        #endregion

        private static void CheckVars(GSentence s, List<GMessage> msgs)
        {
            foreach (GWord gw in GHelpers.Words(s.Elems))
            {
                // Variable expressions containing non-ASCII characters are rejected.
                if (gw.Type == GVType.VAREXP && !Common.IsASCII(gw.VarExp))
                {
                    msgs.Add(CreateErr(Strings.CkNonASCIIVar, gw));
                }
            }
        }

        /// <summary>
        /// Issue a warning if the compile mode is SMC_OUT_QUEUE but the G75
        /// command is used which is not supported in this mode.
        /// </summary>
        private static void CheckG75(GSentence s, CNCCompileMode cncCompileMode, List<GMessage> msgs)
        {
            if (cncCompileMode == CNCCompileMode.SMC_OUT_QUEUE)
            {
                foreach (GWord gw in GHelpers.Words(s.Elems))
                {
                    // Only a literal integer G75 is found. A G word holding a variable expression
                    // is not flagged.
                    if (gw.Address == 'G' && gw.Type == GVType.INT && gw.IntValue == 75)
                    {
                        msgs.Add(CreateWrn(Strings.CkG75NoEffectWithCompileModeOutQueue, gw));
                    }
                }
            }
        }

        private static Nullable<int> GetSign(GWord gw)
        {
            // Variable expressions and strings have no sign at check time, so null is returned for
            // them.
            if (gw.Type == GVType.VAREXP || gw.Type == GVType.STRING)
                return null;
            double d = GWord.GetDValue(gw);
            if (d < 0)
                return -1;
            else if (d > 0)
                return 1;
            else
                return 0;
        }

        private static void AddToList<T,U>(IDictionary<T , List<U>> dict, T key, U val)
        {
            List<U> vals;
            if (dict.TryGetValue(key, out vals))
            {
                vals.Add(val);
            }
            else
            {
                vals = new List<U>();
                vals.Add(val);
                dict.Add(key, vals);
            }
        }

        #region creating messages

        /// <summary>
        /// Create the checker message represented by several values.
        /// </summary>
        private static GMessage CreateMsg(string stMsg, int iLine, int iCol, int iLen, CNCMessageSeverity sev)
        {
            return new GMessage(stMsg, "", iLine, iCol, iLen, sev);
        }

        /// <summary>
        /// Create the checker message represented by a word without file name.
        /// </summary>
        private static GMessage CreateMsg(string stMsg, GElem e, CNCMessageSeverity sev)
        {
            return CreateMsg(stMsg, e._iSourceLine, e._iColumnNumber, e._iLength, sev);
        }

        /// <summary>
        /// Create the checker message represented by a sentence without file name.
        /// </summary>
        private static GMessage CreateMsg(string stMsg , GSentence s, CNCMessageSeverity sev)
        {
            return CreateMsg(stMsg, s.SourceLine, 0, s.Length, sev);
        }

        /// <summary>
        /// Create the checker error message represented by a word without file name.
        /// </summary>
        private static GMessage CreateErr(string stMsg, GElem e)
        {
            return CreateMsg(stMsg, e , CNCMessageSeverity.ERROR);
        }

        /// <summary>
        /// Create the checker error message represented by a sentence without file name.
        /// </summary>
        private static GMessage CreateErr(string stMsg, GSentence s)
        {
            return CreateMsg(stMsg, s , CNCMessageSeverity.ERROR);
        }

        /// <summary>
        /// Create the checker warning message represented by a word without file name.
        /// </summary>
        private static GMessage CreateWrn(string stMsg, GElem e)
        {
            return CreateMsg(stMsg, e , CNCMessageSeverity.WARNING);
        }

        /// <summary>
        /// Create the checker warning message represented by a sentence without file name.
        /// </summary>
        private static GMessage CreateWrn(string stMsg, GSentence s)
        {
            return CreateMsg(stMsg, s , CNCMessageSeverity.WARNING);
        }
        #endregion
        
        // ====================================================================================
        // Helpers
        // ====================================================================================

        private static bool IsIn(int x , int[] xs)
        {
            foreach (int y in xs)
            {
                if (y == x)
                    return true;
            }
            return false;
        }

        private static bool CorrectType(GWord gw , GSentence s)
        {
            switch (gw.Address)
            {
                case 'D': // Tool Data is only allowed for G36/37 integer or Varexp
                    // D must not be a string except in G36/G37. Integer, real and variable values
                    // are accepted everywhere.
                    return gw.Type != GVType.STRING || 
                        (s.Type == GSentence.Category.G && (s.Value == 36 || s.Value == 37));
                    
                case 'K': // K is only allowed as integer or Varexp for G20,
                          // it covers label numbers
                    return s.Type != GSentence.Category.G || s.Value != 20 || gw.Type == GVType.VAREXP ;

                case 'N': // N must be integer
                    return gw.Type == GVType.INT;

                case 'O': // O must be integer, but for G36/37 varexp is accepted
                          // for G38/G39 integer, and for M functions varexp
                    if ((s.Type == GSentence.Category.G && (s.Value == 36 || s.Value == 37)) ||
                        s.Type == GSentence.Category.M)
                    { 
                        return gw.Type == GVType.VAREXP; 
                    }
                    else if (s.Type == GSentence.Category.G && (s.Value == 38 || s.Value == 39))
                    { 
                        return gw.Type == GVType.INT;
                    }
                    else 
                    {
                        return true;
                    }

                case 'G':
                case 'H':
                case 'M':
                case 'S':
                    // A string also passes this test. Only real values are rejected.
                    return (gw.Type != GVType.REAL); // integer or Varexp

                case 'L': // L must be an integer also in G20; in G70/71 integer or varexp
                    if (s.Type == GSentence.Category.G && 
                        (s.Value == 20 || s.Value == 70 || s.Value == 71))
                    {
                        return (gw.Type != GVType.REAL);
                    }
                    return true;

                default:
                    return true; // all allowed
            }
        }
        #endregion

        #region Constants

        // =======================================================================
        // Describe the words that are allowed for each M and G function in the 
        // correct order
        // =======================================================================

        private static WordLimits[] s_limits = new WordLimits[] {
            Lims(-3,
                Arr(""),
                Arr("ABCDEEFGHHHIJKLLLNOOOPQRSSSSSSTUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(-2,  // standard addresses that are not contained in G/M sentences
                Arr(""),
                Arr("DEEFNSSSSSS" ,
                    "PA PB PC PP PQ PU PV PW " +
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(-1,  // M-Function Code
                Arr("M"), 
                Arr("KLMNO")),
            Lims(0,  // Rapidly positioning
                Arr(""), 
                Arr("ABCDEEFGHHHLLLNOOOPQSSSSSSUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(1,  // Linear Path
                Arr("") , 
                Arr("ABCDEEFGHHHLLLNOOOPQSSSSSSUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(2,  // circle on CW
                Arr(""),
                Arr("ABCDEEFGHHHIJKLLLNOOOPQRSSSSSSTUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(3,  // circle on CCW
                Arr(""), 
                Arr("ABCDEEFGHHHIJKLLLNOOOPQRSSSSSSTUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(4,  // Delay
                Arr("GT") , 
                Arr("GTN")),
            Lims(5,  // high speed positioning
                Arr(""),
                Arr("ABCDEEFGHHHLLLNOOOPQSSSSSSUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(6,  // finish circle on CW
                Arr(""), 
                Arr("ABCDEEFGHHHIJKLLLNOOOPQSSSSSSUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(8,  // Polynomial path planning
                Arr(""), 
                Arr("ABCDEEFGHHHIJKLLLNOOOPQRSSSSSSUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(9,  // Polynomial path planning
                Arr(""), 
                Arr("ABCDEEFGHHHIJKLLLNOOOPQRSSSSSSUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(10,  // Orientation smoothing
                Arr(""), 
                Arr("ABCDEEFGHHHLLLNOOOPQSSSSSSUVWXYZ" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(15,  // Setting
                Arr("G"), 
                Arr("GN")),
            Lims(16,  // Polarcoordinates
                Arr("GIJK"),
                Arr("GIJKN")),
            Lims(17,  // Plane ZX
                Arr("G"), 
                Arr("GN")),
            Lims(18,  // Plane YZ
                Arr("G"), 
                Arr("GN")),
            Lims(19,  // Plane XY
                Arr("G"),
                Arr("GN")),
            Lims(20,  // Jump
                Arr("GL") , 
                Arr("GKLN")),
            Lims(36, // Introduction of a tool with the tool geometry D*.
                Arr("GD") , 
                Arr("DGNO")),
            Lims(37, // Definition of a tool with the tool geometry D*.
                Arr("GD"), 
                Arr("DGNO")),
            Lims(38, // Selecting features and geometry of a tool
                Arr("GO") , 
                Arr("DGNOIJK")),
            Lims(39, // Selecting features and geometry of a tool and load offsets
                Arr("GO") , 
                Arr("DGNO")),
            Lims(40, // Selecting features and specifying the details of absolute point accuracy
                Arr("G"), 
                Arr("GN")),
            Lims(41, // activate tool correction
                Arr("G") , 
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(42, // Switch on tool and/or tool length compensation
                Arr("G") ,
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(50, // Scale Factor
                Arr("G"), 
                Arr("GN")),
            Lims(51, // corner rounding/smoothing with line/point movements
                Arr("G"), 
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(52, // corner rounding/smoothing with line and/or point movements
                Arr("G") , 
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(53, // frame shift
                Arr("G"), 
                Arr("GN")),
            Lims(54, // Work piece zero shift 1
                Arr("G"), 
                Arr("ABCGNPQUVWXYZ")),
            Lims(55, // Work piece zero shift 2
                Arr("G"), 
                Arr("ABCGNPQUVWXYZ")),
            Lims(56, // Work piece zero shift 3
                Arr("G") , 
                Arr("ABCGNPQUVWXYZ")),
            Lims(60, // Quick return
                Arr("G"), 
                Arr("GN")),
            Lims(61, // Pause the constant axis velocity control
                Arr("G"), 
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(70, // dimensional inch format
                Arr("GL"), 
                Arr("GNL")),
            Lims(71, // dimensional metric format
                Arr("GL"),
                Arr("GNL")),
            Lims(75, // geometric switching
                Arr("G"), 
                Arr("GN")),
            Lims(90, // absolute measuring
                Arr("G"),
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(91, // incremental measuring
                Arr("G") , 
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(92, // reset on actual value without reference point search
                Arr(""), 
                Arr("ABCDEEFGHHHLLLNOOOPQSSSSSSUVWXYZ" ,
                "EA EA EB EB EC EC EF EF " +
                "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(98, // move back axes controlled
                Arr("G"), 
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ FU FV FW FZ")),
            Lims(99, // move back axes controlled
                Arr("G"), 
                Arr("DEEFGN" ,
                    "EA EA EB EB EC EC EF EF " +
                    "EP EP EQ EQ EU EU EV EV EW EW EZ EZ " +
                    "FA FB FC FF FP FQ " +
                    "FU FV FW FZ"))
        };
        #endregion
    }
}
