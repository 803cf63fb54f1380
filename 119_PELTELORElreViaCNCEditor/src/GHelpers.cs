/*
 * Turns geometric elements into lists of G-code words and renders word lists as space-separated
 * text. It also parses G-code text into a checked program, going from scanner to word parser to
 * sentence parser and then to GChecker. The parsed sentences can be flattened back into element
 * lists, with comments and newlines dropped on request. Small search and filter helpers locate
 * words by address within such lists.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core; // this build: Set<T>

namespace PELTELOR.ElreVia.CNCEditor {
	public class GHelpers {
		/// <summary>
		/// Flags that combine by OR; All is 15, with every bit set.
		/// </summary>
		[Flags]
		public enum PreProcState {
			None      = 0,
			ToolCorr  = 1,
			SmoothPath= 2,
			RoundPath = 4,
			AvoidLoop = 8,
			All       = ToolCorr | SmoothPath | RoundPath | AvoidLoop,
		}

		/// <summary>
		/// An administrative element gives a short word list and returns early. Otherwise the list
		/// holds a G word, axis words and, for some move types, centre words. When bAllWords is
		/// set, feed, ramp, tool, help and per-axis words follow.
		/// </summary>
		public static List<GElem> GetWords(IGeoInfo gi, GMode xyzMode, GMode ijkMode, PosInfo displCS, bool bAllWords) {
			List<GElem> lst = new List<GElem>();
			if(gi.IsAdministrative()) {
				// The first HELPID entry picks the form: -1 gives G4 with T, -2 gives G75 alone,
				// and any other value is written as that M number with K and L.
				int iMoveTypeM = gi.HELPID[0];
				switch(iMoveTypeM) {
				default:
					lst.Add(new GWord('M', iMoveTypeM));
					lst.Add(new GWord('K', gi.T1));
					lst.Add(new GWord('L', gi.T2));
					break;
				case -1:
					lst.Add(new GWord('G', 4));
					lst.Add(new GWord('T', gi.T1));
					break;
				case -2:
					lst.Add(new GWord('G', 75));
					break;
				}
				return lst;
			}
			
			short iMovTyp = gi.MOVTYP;
			int iG;
			switch(iMovTyp) {
			default:
				iG = iMovTyp;
				break;
			case 100:
				// G92 is chosen only when VEL is exactly 1.0 and LENGTH exactly 0.0; otherwise
				// type 100 becomes G0.
				iG = gi.VEL == 1.0 && gi.LENGTH == 0.0 ? 92 : 0;
				break;
			case 101:
			case 102:
				iG = 1;
				break;
			}
			lst.Add(new GWord('G', iG));
			
			// In relative mode the target is written relative to START_POS, otherwise relative to
			// displCS.
			PosInfo pi = new PosInfo(gi.DEST_POS);
			if(xyzMode == GMode.RELATIVE)
				pi -= gi.START_POS;
			else
				pi -= displCS;
			lst.AddRange(GetAxisWords(pi));
			
			switch(gi.MOVTYP) {
			default:
				break;
			case 2:
			case 3:
				// The centre comes from transforming (P1, P2, P4) by the matrix of vX, vY and vN.
				// It is then offset like the target, but according to ijkMode.
				Vector3 v = new Vector3(gi.P1, gi.P2, gi.P4);
				Matrix3 m = new Matrix3(gi.vX, gi.vY, gi.vN);
				Vector3 toCenter = m * v;
				
				if(ijkMode == GMode.RELATIVE)
					toCenter.Sub(GeoHelpers.PI2Vec(gi.START_POS));
				else
					toCenter.Sub(GeoHelpers.PI2Vec(displCS));
				
				lst.Add(new GWord('I', toCenter.x));
				lst.Add(new GWord('J', toCenter.y));
				if(gi.MODE_3D)
					lst.Add(new GWord('K', toCenter.z));
				// T360 is added only when T2 equals exactly 360.0.
				if(gi.T2 == 360.0)
					lst.Add(new GWord('T', 360));
				break;
			case 8:
			case 9: {
				lst.Add(new GWord('R', gi.P8));
				if(ijkMode == GMode.RELATIVE) {
					lst.Add(new GWord('I', gi.P1 - gi.START_POS.X));
					lst.Add(new GWord('J', gi.P2 - gi.START_POS.Y));
				} else {
					lst.Add(new GWord('I', gi.P1 - displCS.X));
					lst.Add(new GWord('J', gi.P2 - displCS.Y));
				}
				// P7 is turned from radians into degrees; for example, P7 = π/2 gives K 90.
				lst.Add(new GWord('K', gi.P7 * 180.0 / Math.PI));
				break;
			}
			}
			
			if(bAllWords) {
				// G92 words carry no F.
				if(iG != 92)
					lst.Add(new GWord('F', gi.VEL));
				lst.Add(new GWord('E', gi.ACCEL));
				// Deceleration shares the E address with acceleration and is told apart by its
				// negative sign.
				lst.Add(new GWord('E',-gi.DECEL));
				lst.Add(new GWord('D', gi.TOOLRADIUS));
				int len = 0;
				// len counts HELPID entries up to the first zero or the array end. Pairs are then
				// written last-first, so HELPID {5,7,0} gives H7 before H5.
				for(; len != gi.HELPID.Length && gi.HELPID[len] != 0; ++len) ;;
				for(int j = len-1; j >= 0; --j) {
					lst.Add(new GWord('H', gi.HELPID[j]));
					lst.Add(new GWord('O', gi.HELPPOS[j]));
				}
				
				// Each character forms the two-letter addresses F? and E?. Index 1 ('Z') is
				// skipped in 3D mode. A zero E word is written only when neither the ACCADDAX nor
				// the DECADDAX value is positive.
				string axChars = "FZPQUVW";
				for(int i = 0; i != axChars.Length; ++i) {
					if(i != 1 || !gi.MODE_3D) { 
						string fAddr = "F" + axChars[i];
						string eAddr = "E" + axChars[i];
						lst.Add(new GWord(GWord.AddrChar(fAddr), gi.VELADDAX[i]));
						if(gi.ACCADDAX[i] > 0 || gi.DECADDAX[i] > 0) {
							if(gi.ACCADDAX[i] > 0)
								lst.Add(new GWord(GWord.AddrChar(eAddr),  gi.ACCADDAX[i]));
							if(gi.DECADDAX[i] > 0)
								lst.Add(new GWord(GWord.AddrChar(eAddr), -gi.DECADDAX[i]));
						} else
							lst.Add(new GWord(GWord.AddrChar(eAddr), 0));
					}
				}
			}

			return lst;
		}

		public static List<GElem> GetWords(IGeoInfo gi, GMode xyzMode, GMode ijkMode, PosInfo displCS) {
			return GetWords(gi, xyzMode, ijkMode, displCS, false);
		}

		/// <summary>
		/// X, Y and Z are always written, and AUXDATA bits add further axes. Bit 8 adds both A and
		/// U, and bit 256 adds U alone, so U appears twice when both bits are set.
		/// </summary>
		public static List<GElem> GetAxisWords(PosInfo pi) {
			List<GElem> lst = new List<GElem>();
			lst.Add(new GWord('X', pi.X));
			lst.Add(new GWord('Y', pi.Y));
			lst.Add(new GWord('Z', pi.Z));
			UInt16 auxdata = pi.AUXDATA;
			if((auxdata & 8) != 0) {
				lst.Add(new GWord('A', pi.AA));
				lst.Add(new GWord('U', pi.A3));
			}
			if((auxdata & 16) != 0) {
				lst.Add(new GWord('B', pi.BB));
				lst.Add(new GWord('V', pi.A4));
			}
			if((auxdata & 32) != 0) {
				lst.Add(new GWord('C', pi.CC));
				lst.Add(new GWord('W', pi.A5));
			}
			if((auxdata & 64) != 0)
				lst.Add(new GWord('P', pi.A1));
			if((auxdata & 128) != 0)
				lst.Add(new GWord('Q', pi.A2));
			if((auxdata & 256) != 0)
				lst.Add(new GWord('U', pi.A3));
			if((auxdata & 512) != 0)
				lst.Add(new GWord('V', pi.A4));
			if((auxdata & 1024) != 0)
				lst.Add(new GWord('W', pi.A5));
			return lst;
		}
		
		public static string TextRepresentation(IEnumerable<GElem> elems) {
			StringBuilder sb = new StringBuilder();
			TextRepresentation(sb, elems);
			return sb.ToString();
		}
		
		/// <summary>
		/// No space goes before the first element or after a GCodeNL, so each line starts without a
		/// leading blank.
		/// </summary>
		public static void TextRepresentation(StringBuilder sb, IEnumerable<GElem> elems) {
			bool bFirst = true;
			foreach(GElem e in elems) {
				if(!bFirst)
					sb.Append(' ');
				sb.Append(e.GetTextRepresentation());
				bFirst = e is GCodeNL;
			}
		}
		
		/// <summary>
		/// Messages from the word parser collect in stMsgs. The scanner's line count, variable and
		/// string data are read only after every sentence has been enumerated into the list, so the
		/// whole text has been scanned by then.
		/// </summary>
		public static GProgram Parse(string strGCode, PreProcState ppState, Version verCompiler, CNCCompileMode cncCompileMode) {
			List<GMessage> stMsgs = new List<GMessage>();
			GScanner scanner = new GScanner(0, 0, strGCode);
			GWordParser wParser = new GWordParser(scanner, stMsgs);
			GSentenceParser sParser = new GSentenceParser(wParser);
			List<GSentence> sentences = new List<GSentence>(sParser);
			
			GProgram prog = new GProgram(sentences, scanner.NumLines, stMsgs, scanner.UsedIECVars, scanner.IECVarLines, scanner.UsedStrings);
			GChecker.CheckProgram(prog, ppState, verCompiler, cncCompileMode);
			return prog;
		}
		
		/// <summary>
		/// The checked program is unpacked into the out parameters, its messages are appended to
		/// the caller's list, and its sentences are returned as a filtered element sequence.
		/// </summary>
		public static IEnumerable<GElem> Parse(string strGCode, PreProcState ppState, 
                                               bool bStoreComments, bool bStoreNewLines,
                                               Version verCompiler, CNCCompileMode cncCompileMode, 
                                               out IList<GVarRef> usedIECVars, 
                                               List<GMessage> messages, out int iNumLines,
                                               out Set<int> varLines, out IList<string> usedStrings) {

			GProgram prog = Parse (strGCode, ppState, verCompiler, cncCompileMode);
			usedIECVars = prog.UsedIECVars;
			usedStrings = prog.UsedStrings;
			messages.AddRange(prog.Messages);
			iNumLines = prog.NumLines;
			varLines  = prog.IECVarLines;
			return GHelpers.ToElems (prog.Sentences, bStoreComments, bStoreNewLines);
		}
		
		/// <summary>
		/// Names must match exactly, and unknown names are ignored. A repeated name sets the same
		/// bit again and changes nothing.
		/// </summary>
		public static PreProcState GetPreprocState(IEnumerable<IFBConfigData> cfg) {
			PreProcState ret = PreProcState.None;
			foreach(IFBConfigData cfgData in cfg) {
				if(cfgData.GetName() == "SMC_ToolCorr")
					ret |= PreProcState.ToolCorr;
				else if(cfgData.GetName() == "SMC_SmoothPath")
					ret |= PreProcState.SmoothPath;
				else if(cfgData.GetName() == "SMC_RoundPath")
					ret |= PreProcState.RoundPath;
				else if(cfgData.GetName() == "SMC_AvoidLoop")
					ret |= PreProcState.AvoidLoop;
			}
			return ret;
		}
		
		/// <summary>
		/// A sentence number is stored as its negative. Zero maps to int.MinValue because -0 would
		/// be indistinguishable from 0.
		/// </summary>
		public static int StepSuppressNumber(int iSentenceNum) {
			Trace.Assert(iSentenceNum >= 0);
			if(iSentenceNum == 0)
				return int.MinValue;
			return -iSentenceNum;
		}
		
		/// <summary>
		/// Reverses StepSuppressNumber: int.MinValue reads as 0, anything else as its absolute
		/// value, so 12 becomes -12 and then 12 again.
		/// </summary>
		public static int ReadSentenceNumber(GWord gcw) {
			int iVal = GWord.GetIValue(gcw);
			if(iVal == int.MinValue)
				return 0;
			return Math.Abs(iVal);
		}

		/// <summary>
		/// Flattens all sentence elements in order, keeping comments and newline elements only when
		/// the matching flag is set.
		/// </summary>
		public static IEnumerable<GElem> ToElems(IEnumerable<GSentence> sentences, bool bStoreComments, bool bStoreNewLines) {
			Fun1<GElem, bool> pred = e => (bStoreComments || !(e is GComment)) && (bStoreNewLines || !(e is GCodeNL));
			Fun1<GSentence, IEnumerable<GElem>> toElemsInner = s => s.Elems;
			return Fun.Filter<GElem>(pred, Fun.Join<GElem>(Fun.Map<GSentence, IEnumerable<GElem>>(toElemsInner, sentences)));
		}
		
		public static bool IsGeoElem(GSentence s) {
			return s.Type == GSentence.Category.G && IsGeoElem(s.Value);
		}
		
		/// <summary>
		/// These are the G numbers treated as geometric moves; all other numbers return false.
		/// </summary>
		public static bool IsGeoElem(int iG) {
			switch(iG) {
				case 0:
				case 1:
				case 2:
				case 3:
				case 92:
				case 5:
				case 6:
				case 8:
				case 9:
				case 10:
				case 11:
					return true;
			}
			return false;
		}

		public static int FindFirstWord(List<GElem> elems) {
			return FindFirst(elems, e => e is GWord);
		}
		static bool IsWord(GElem e) { 
			return e is GWord; 
		}
		static bool IsWordL(GElem e, char cAddr) { 
			return IsWord(e) && ((GWord)e).Address==cAddr; 
		}
		/// <summary>
		/// Returns the index of the first word with address cAddr, or -1.
		/// </summary>
		public static int FindFirstWord(List<GElem> elems, char cAddr) {
			return FindFirst(elems, Fun.Bind2nd<GElem, char, bool>(IsWordL, cAddr));
		}

		public static int FindLastWord(List<GElem> elems, char cAddr) {
			return FindLast(elems, Fun.Bind2nd<GElem, char, bool>(IsWordL, cAddr));
		}
		
		/// <summary>
		/// Returns the zero-based index of the first match, or -1 if none matches or e is empty.
		/// </summary>
		public static int FindFirst<T>(IEnumerable<T> e, Fun1<T, bool> pred) {
			int iIdx = 0;
			foreach(T e1 in e) {
				if(pred(e1))
					return iIdx;
				++iIdx;
			}
			return -1;
		}
		
		public static int FindLast<T>(IList<T> c, Fun1<T, bool> pred) {
			int iIdx = c.Count - 1;
			// The loop stops at the last match or at -1, so -1 means no match.
			for(; iIdx >= 0 && !pred(c[iIdx]); --iIdx) ;
			return iIdx;
		}

		/// <summary>
		/// G and M sentences always need a line number; any other sentence needs one only if it
		/// holds a word.
		/// </summary>
		public static bool NeedsLineNumber(GSentence s) {
			if(s.Type == GSentence.Category.G || s.Type == GSentence.Category.M)
				return true;
			return ContainsWord(s.Elems);
		}
		
		static bool ContainsWord(List<GElem> elems) {
			return FindFirstWord(elems) != -1;
		}
		
		/// <summary>
		/// Keeps only GWord elements, in order, typed as GWord.
		/// </summary>
		public static IEnumerable<GWord> Words(IEnumerable<GElem> elems) {
			return Fun.Map<GElem, GWord>(e => e as GWord, 
			                             Fun.Filter<GElem>(IsWord, elems));
		}
	}
}
