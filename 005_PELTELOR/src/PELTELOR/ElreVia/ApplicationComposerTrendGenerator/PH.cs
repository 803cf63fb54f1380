using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;


namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator {
	/// <summary>
	/// Recursive-descent helpers over args.Tokens. Each Parse method consumes a token only on
	/// success, and on failure it adds an error message to args.Messages and returns false with a
	/// default out value.
	/// </summary>
	public static class PH {
		#region Parse/Check end of input

		/// <summary>
		/// Check that we're at the end of the input, return true if so, otherwise log an error and return false.
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static bool ParseEOI(IParserArgs args) {
			// IsEOI treats both an exhausted stream and an EOT token as end of input. So the error
			// path only triggers on a real leftover token, which Peek can return.
			if (!IsEOI(args)) {
				IMToken t = args.Tokens.Peek();
				string smsg = string.Format(Resources.Err_Prs_UnexpectedInput_1, t);
				Error(args, smsg, t);
				return false;
			}
			// Consumes the EOT token if one is present. A stream that is already exhausted has
			// nothing to consume.
			if (args.Tokens.HasToken) args.Tokens.Consume();
			return true;
		}

		/// <summary>
		/// Attempt to parse a literal from the input, reporting and returning false on error.
		/// </summary>
		/// <param name="args"></param>
		/// <param name="tLit"></param>
		/// <returns></returns>
		public static bool ParseLit(IParserArgs args, out IMTokenLit tLit) {
			return ParseTokenWithType<IMTokenLit>(args, Resources.Prs_Prod_Lit, EMTokenType.Lit, out tLit);
		}


		/// <summary>
		/// Check that the next token in the input is of the given type, report and return false on error.
		/// Otherwise return the token, cast to the requested type.
		/// </summary>
		/// <param name="args"></param>
		/// <param name="stExpectedText"></param>
		/// <param name="type"></param>
		/// <param name="tOut"></param>
		/// <returns></returns>
		public static bool ParseTokenWithType<T>(IParserArgs args, string stExpectedText, EMTokenType type, out T tOut) {
			return ParseToken<T>(args, stExpectedText,
				t => t.TokenType == type,
				out tOut
			);
		}


		/// <summary>
		/// Parse a sequence of flags with the "|" operator, combining them into one result. Returns false on error.
		/// </summary>
		/// <param name="args"></param>
		/// <param name="flags"></param>
		/// <param name="ulResult"></param>
		/// <returns></returns>
		public static bool ParseFlags(IParserArgs args, IDictionary<string,ulong> flags, out ulong ulResult) {
			// Flags combine by bitwise OR, so naming the same flag twice is harmless. For example,
			// A=0x1 and B=0x4 give "A|B|A" = 0x5.
			ulong ulFlag1 = 0UL, ulRest = 0UL;

			// Parse first, required flag
			if (!ParseFlag<ulong>(args, flags, out ulFlag1)) {
				ulResult = 0UL;
				return false;
			}
			// If there's a |, parse the rest recursively
			if (PeekOP(args, "|")) {
				// The "|" is consumed before recursing, so a trailing "|" with nothing after it
				// reports a missing flag rather than succeeding.
				args.Tokens.Consume();
				if (!ParseFlags(args, flags, out ulRest)) {
					ulResult = 0UL;
					return false;
				}
			}
			// When there is no "|", ulRest stays 0 and the result is just the single flag.
			ulResult = ulFlag1 | ulRest;
			return true;
		}

		public static bool PeekOP(IParserArgs args, string stOp) {
			return PeekToken(args,
				t => (t.TokenType == EMTokenType.Op && ((IMTokenOp)t).Operator == stOp)
			);
		}

		/// <summary>
		/// Peek a token and check it against a predicate, returning the result. Also fails if at end of input.
		/// </summary>
		/// <param name="args"></param>
		/// <param name="pred"></param>
		/// <returns></returns>
		public static bool PeekToken(IParserArgs args, Fun1<IMToken,bool> pred) {
			// Unlike IsEOI, this does not treat an EOT token as the end. The predicate sees EOT
			// like any other token.
			if (!args.Tokens.HasToken)
				return false;
			return pred(args.Tokens.Peek());
		}
		#endregion

		#region Assorted Helpers

		/// <summary>
		/// Parse a flag from a mapping from names to flag values.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="args"></param>
		/// <param name="flags"></param>
		/// <param name="ulFlag"></param>
		/// <returns></returns>
		internal static bool ParseFlag<T>(IParserArgs args, IDictionary<string,T> flags, out T ulFlag) {
			IMTokenId tokFlag1;
			// The predicate accepts only identifiers whose name is a key in flags, so the indexer
			// on the success path cannot throw for a missing key.
			if (!ParseToken<IMTokenId>(args,
					GetFlagExpectedMsg<T>(flags),
					t => {
						IMTokenId tid = t as IMTokenId;
						return tid != null && flags.ContainsKey(tid.Name);
					},
					out tokFlag1
			)) {
				ulFlag = default(T);
				return false;
			}
			ulFlag = flags[tokFlag1.Name];
			return true;
		}


		/// <summary>
		/// Builds the expected-flags text as the resource text followed by " A, B, C.". With an
		/// empty dictionary it is just the resource text followed by ".".
		/// </summary>
		public static string GetFlagExpectedMsg<T>(IDictionary<string,T> flags) {
			System.Text.StringBuilder sbResult = new System.Text.StringBuilder(Resources.Err_ExpectedFlags);
			IList<string> astFlagNames = new List<string>(flags.Keys);
			for (int i = 0; i < astFlagNames.Count; ++i) {
				if (i == 0)
					sbResult.Append(" ");
				else
					sbResult.Append(", ");
				sbResult.Append(astFlagNames[i]);
			}
			sbResult.Append(".");
			return sbResult.ToString();
		}


		/// <summary>
		/// Generic token parsing method to consume one token from the input stream if it satisfies
		/// the provided predicate. Reports on errors and returns false, returns cast token on success.
		/// </summary>
		/// <param name="args"></param>
		/// <param name="stExpectedText"></param>
		/// <param name="pred"></param>
		/// <param name="tOut"></param>
		/// <returns></returns>
		public static bool ParseToken<T>(IParserArgs args, string stExpectedText, Fun1<IMToken, bool> pred, out T tOut) {
			// EOI always means an error
			if (IsEOI(args)) {
				// At end of input there is no token to take a position from, so the stream's
				// current line and column are used with length 0.
				string smsg = string.Format(Resources.Err_Prs_UnexpectedInput_1, stExpectedText);
				Error(args, smsg, args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0);
				tOut = default(T);
				return false;
			}
			// If the predicate fails for the current token, we also need an error message
			if (!pred(args.Tokens.Peek())) {
				IMToken t = args.Tokens.Peek();
				string smsg = string.Format(Resources.Err_Prs_UnexpectedTok_2, t, stExpectedText);
				Error(args, smsg, t);
				tOut = default(T);
				return false;
			}
			// Success, produce the cast token
			tOut = (T)(object)args.Tokens.Peek();
			args.Tokens.Consume();
			return true;
		}
		#endregion


		#region Error Handling

		/// <summary>
		/// Check for the end of the token stream
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static bool IsEOI(IParserArgs args) {
			return !args.Tokens.HasToken || args.Tokens.Peek().TokenType == EMTokenType.EOT;
		}


		/// <summary>
		/// Error handling method to easily report an error message with a position
		/// </summary>
		/// <param name="args">Parser state and interfaces</param>
		/// <param name="stMsg">Error message</param>
		/// <param name="t">Position (given as a token)</param>
		public static void Error(IParserArgs args, string stMsg, IMToken t) {
			Error(args, stMsg, t.Pos);
		}

		/// <summary>
		/// Error handling method to easily report an error message with a position
		/// </summary>
		/// <param name="args">Parser state and interfaces</param>
		/// <param name="stMsg">Error message</param>
		/// <param name="pos">Position</param>
		public static void Error(IParserArgs args, string stMsg, ITokPos pos) {
			Error(args, stMsg, pos.Line, pos.Column, pos.Length);
		}

		/// <summary>
		/// Error handling method to easily report an error message with a position
		/// </summary>
		/// <param name="args">Parser state and interfaces</param>
		/// <param name="stMsg">Error message</param>
		/// <param name="iLine">Position in line</param>
		/// <param name="iCol">Position in column</param>
		/// <param name="iLen">Length of the problematic input fragment</param>
		public static void Error(IParserArgs args, string stMsg, int iLine, int iCol, int iLen) {
			// Errors are collected rather than thrown, so parsing methods report failure only
			// through their bool result.
			args.Messages.Add(new CMsg(ELogSeverity.Error, stMsg, args.CreateSourcePos(iLine,iCol,iLen)));
		}
		#endregion
	} // PH
} // PELTELOR.ElreVia.ApplicationComposerTrendGenerator
