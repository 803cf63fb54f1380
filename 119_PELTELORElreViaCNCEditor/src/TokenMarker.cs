using System; // Array
using System.Collections.Generic; // IEnumerator
using System.Diagnostics;
using System.Drawing; // Graphics
using Keys = System.Windows.Forms.Keys;
using Control = System.Windows.Forms.Control;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using PELTELOR.ElreVia.Controls.Controls; // ITokenMarker, SynEdControl, Token

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Generates tokens for Syned control using a GScanner
	/// </summary>
	class TokenMarker : ITokenMarker
	{
		#region Implementation of ITokenMarker

		/// <summary>
		/// Analyses a line and provides information about the tokens found.
		/// </summary>
		/// <param name="prevContext">Object created by a previous call for the previous line or null for the first line after structural changes to the text.</param>
		/// <param name="currentContext">Object passed back from a previous call for the current line or null if this is the first call for this line.</param>
		/// <param name="tokenHandler">Object that processes the tokens found in the line. Only lexical analysis is necessary for the token scanner. If prevContext is null or
		/// currentContext is non-null tokenHandler may be null or an existing token handler passed to this tokeniser by a previous call - this can avoid unnecessary lexical analysis.</param>
		/// <param name="nLine">Line number</param>
		/// <param name="stLine">The line string</param>
		/// <param name="graphics">Graphics context that may be used to measure string sizes required for The TokenHandler.HandleToken calls</param>
		/// <param name="bNextLineRequested">Result parameter: set to true if an updated context is required for the next line</param>
		/// <returns>An object that represents the comment state at the end of the line (e.g. in a C# tokeniser if the line contains the start of a multiline comment but not the end, that will be a non-zero level in a comment stack)</returns>
		public object MarkTokens(
			object prevContext,
			object currentContext,
			ITokenHandler tokenHandler,
			int nLine,
			string stLine,
			Graphics graphics,
			out bool bNextLineRequested)
		{
			int nComm = prevContext == null ? C0 : (int)prevContext;
			GScanner scanner = new GScanner(nLine, nComm, stLine);

			TH t = new TH(stLine.Length, tokenHandler, graphics);
			using (TokenMemory tm = new TokenMemory(t)) {
				// A G or M code is held back so that it can be merged with the number that follows
				// it into one coloured token.
				foreach (GToken tval in new WSAdaptor(scanner, stLine)) {
					if (tval.m_iType == GT_GCODE || tval.m_iType == GT_MCODE) {
						if (tm.Empty) {
							tm.Add(tval);
							continue;
						}
					}

					if (!tm.Empty) {
						// Whitespace between the code letter and its number is kept in the held
						// span; WSAdaptor splits it into single characters.
						if (tval.m_iType == GT_WHITESPACE) {
							tm.Add(tval);
						} else if (tval.m_iType == GT_REALVALUE || tval.m_iType == GT_INTVALUE) {
							// For example, "G 1" at column 0 becomes one token of type GT_FUNC
							// with length 3.
							byte type = GetTokenType((char)tm.Get(0).m_val, tval);
							tm.Emit(type, tval);
						} else {
							// Any other token ends the pending code, and everything held is
							// emitted unchanged.
							tm.Add(tval);
							tm.Emit();
						}
					} else {
						t.Handle(tval.m_iType, tval.m_iCol, tval.m_iLength);
					}
				}
			}

			int nCommLast = currentContext == null ? C0 : (int)currentContext;
			// The next line is re-marked only when this line's end comment depth differs from the
			// value previously stored for it.
			bNextLineRequested = (scanner.CommentDepth != nCommLast);
			return scanner.CommentDepth;
		}

		/// <summary>
		/// M codes stay M codes; for G codes, integers are functions, while real values are
		/// geometry elements only if the helper accepts their integer part.
		/// </summary>
		private static byte GetTokenType(char c, GToken tval)
		{
			if (c == 'M') return GT_MCODE;
			Trace.Assert(c == 'G');
			if (tval.m_iType == GT_INTVALUE) return GT_FUNC;
			Trace.Assert(tval.m_iType == GT_REALVALUE);
			if (GHelpers.IsGeoElem((int)tval.m_val)) return GT_GEOELEM;
			return GT_FUNC;
		}

		/// <summary>
		/// Handles an after-key-down event.
		/// </summary>
		/// <param name="syned">The syned control for which the event was raised.</param>
		/// <param name="e">The event parameter of the event.</param>
		/// <returns>True if the event was handled.</returns>
		/// <remarks>Not supported.</remarks>
		public bool AfterKeyDown(SynEdControl syned, KeyEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Handles an after-user-input event.
		/// </summary>
		/// <param name="control">The syned control for which the event was raised.</param>
		/// <param name="ch">The key symbol of the input.</param>
		/// <returns>True if the event was handled.</returns>
		/// <remarks>Not supported.</remarks>
		public bool AfterUserInput(SynEdControl control, char ch)
		{
			return false;
		}

		/// <summary>
		/// Gets the line indentation assigned by the token marker.
		/// </summary>
		/// <param name="control">The syned control for which the event was raised.</param>
		/// <param name="nLine">The number of the line.</param>
		/// <returns>The indentation for the line or null if the calling object should never pad the start of this line with spaces.</returns>
		/// <remarks>Not supported.</remarks>
		public string AutoIndent(SynEdControl control, int nLine)
		{
			return null;
		}

		/// <summary>
		/// Handles a before-user-input event.
		/// </summary>
		/// <param name="control">The syned control for which the event was raised.</param>
		/// <param name="ch">The key symbol of the input.</param>
		/// <returns>True if the event was handled.</returns>
		/// <remarks>Not supported.</remarks>
		public bool BeforeUserInput(SynEdControl control, char ch)
		{
			return false;
		}

		/// <summary>
		/// Since Token marker is line based, no matching bracket will be found.
		/// </summary>
		/// <remarks>Not supported.</remarks>
		public void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
		{
			nBracketOffset = -1;
			nBracketLength = -1;
		}

		/// <summary>
		/// Finds the token at the specified position.
		/// </summary>
		/// <param name="syned">The syned control for which the event was raised.</param>
		/// <param name="nPosition">The position of the token.</param>
		/// <param name="nLineToken">The line number of the token. </param>
		/// <returns>A token object or null if there is no known token at the given position.</returns>
		/// <remarks>Not supported.</remarks>
		public Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken)
		{
			nLineToken = -1;
			return null;
		}

		/// <summary>
		/// Gets the indentation for a given line in syned (Integer)
		/// </summary>
		public int GetIndentForLine(SynEdControl control, int nLine)
		{
			return 0;
		}

		public string NoWordSep {
			get { return String.Empty; }
		}

		public string WordBreakChars
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Determines whether an intellisense window should be displayed.
		/// </summary>
		/// <param name="syned">The syned control for which the event was raised.</param>
		/// <returns>True if the event was handled.</returns>
		/// <remarks>Not supported.</remarks>
		public bool OpenIntellisenseOnUserInput(SynEdControl syned)
		{
			return false;
		}

		/// <summary>
		/// Proccess the intellisense token.
		/// </summary>
		/// <param name="control">The syned control for which the event was raised.</param>
		/// <param name="token">The token which should be replaced.</param>
		/// <returns>True if the intellisense token was handled.</returns>
		public bool ReplaceIntelliSenseToken(SynEdControl control, Token token)
		{
			return false;
		}

		/// <summary>
		/// Query if a mouse hover tooltip should be started for a specified position.
		/// </summary>
		/// <param name="syned">The syned control for which the event was raised.</param>
		/// <param name="position">The position to be checked.</param>
		public void QueryStartQuickTip(SynEdControl syned, int position){}

		/// <summary>
		/// Query for mouse hover tooltip for a specified position.
		/// </summary>
		/// <param name="syned">The syned control for which the event was raised.</param>
		/// <param name="position">The position to be checked.</param>
		/// <param name="quickTipData">The tip to be displayed.</param> 
		/// <param name="quickTipPosition">The position where the tip to be displayed.</param>
		/// <returns>True if a hover tip is available.</returns>
		public bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition)
		{
			return false;
		}
		#endregion

		#region Private part

		private const int C0 = 0;
		private const byte GT_REALVALUE = 10;
		private const byte GT_INTVALUE = 11;
		private const byte GT_GCODE = 12;
		/// <summary>
		/// Has the same value as GT_GCODE, so a geometry element is coloured like a G code.
		/// </summary>
		private const byte GT_GEOELEM = 12;
		private const byte GT_MCODE = 13;
		private const byte GT_FUNC = 15;
		private const byte GT_UNKNOWN = 100;
		private const byte GT_WHITESPACE = 253;

		// Stack of tokens
		private class TokenMemory : IDisposable
		{
			public TokenMemory(TH th)
			{
				Trace.Assert(!ReferenceEquals(th, null));
				m_th = th;
				m_ts = new List<GToken>();
			}

			public void Add(GToken t)
			{
				m_ts.Add(t);
			}

			public GToken Get(int idx)
			{
				Trace.Assert(0 <= idx && idx < m_ts.Count);
				return m_ts[idx];
			}

			public bool Empty {
				get {
					return m_ts.Count == 0;
				}
			}

			public void Emit()
			{
				foreach (GToken tval in m_ts) {
					m_th.Handle(tval.m_iType, tval.m_iCol, tval.m_iLength);
				}
				m_ts.Clear();
			}

			/// <summary>
			/// Emits the held tokens and the value as one span; this assumes they are contiguous
			/// and ascending.
			/// </summary>
			public void Emit(byte type, GToken t)
			{
				Trace.Assert(!Empty);
				Trace.Assert(t.m_iCol > m_ts[m_ts.Count - 1].m_iCol);
				// Assumption: Contiguous sequence of tokens
				int nStartPos = m_ts[0].m_iCol;
				m_th.Handle(type, nStartPos, t.m_iCol + t.m_iLength - nStartPos);

				m_ts.Clear();
			}

			#region Implementation of IDisposable
			public void Dispose()
			{
				Emit();
				m_th.Dispose();
			}
			#endregion

			#region Private part
			private List<GToken> m_ts;
			private TH m_th;
			#endregion
		}

		// Token handler adaptor that adds intermediate tokens instead of skipping them
		private class TH : IDisposable
		{
			public TH(int iLen, ITokenHandler tokenHandler, Graphics g)
			{
				Trace.Assert(!ReferenceEquals(tokenHandler, null) && !ReferenceEquals(g, null));
				m_iLen = iLen;
				m_tokenHandler = tokenHandler;
				m_gr = g;
				m_iCurPos = 0;
			}

			public void Handle(byte type, int iCol, int iLen)
			{
				CheckCurrentPos(iCol);
				m_tokenHandler.HandleToken(type, iCol, iLen, m_gr, null);
				m_iCurPos += iLen;
			}

			#region Implementation of IDisposable
			public void Dispose()
			{
				CheckCurrentPos(m_iLen);
			}
			#endregion

			#region Private part
			/// <summary>
			/// Overlaps or backward columns only resynchronise the position; only forward gaps are
			/// filled.
			/// </summary>
			private void CheckCurrentPos(int iCol)
			{
				if (m_iCurPos != iCol) {
					if (m_iCurPos < iCol) {
						m_tokenHandler.HandleToken(GT_UNKNOWN, m_iCurPos, iCol - m_iCurPos, m_gr, null);
					}
					m_iCurPos = iCol;
				}
			}

			private int m_iLen;
			private ITokenHandler m_tokenHandler;
			private Graphics m_gr;
			private int m_iCurPos;
			#endregion
		}

		/// <summary>
		/// Splits multi-character whitespace into single-character tokens so that code spans can
		/// absorb each one.
		/// </summary>
		private class WSAdaptor : IEnumerable<GToken>
		{
			IEnumerable<GToken> m_enu;
			string m_stText;

			public WSAdaptor(IEnumerable<GToken> enu, string stText)
			{
				m_enu = enu;
				m_stText = stText;
			}

			public IEnumerator<GToken> GetEnumerator()
			{
				foreach (GToken t in m_enu) {
					if (t.m_iType == GT_WHITESPACE && t.m_iLength > 1) {
						for (int i = 0; i != t.m_iLength; i++) {
							yield return new GToken(GT_WHITESPACE, null, t.m_iStartOffset + i, t.m_iLine, t.m_iCol+i, 1);
						}
					} else {
						yield return t;
					}
				}
			}

			#region IEnumerable Members

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion
		}

		#endregion
	}
}
