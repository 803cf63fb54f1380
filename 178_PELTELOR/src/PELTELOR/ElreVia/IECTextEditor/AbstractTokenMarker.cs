/*
 * Turns each editor line into colored tokens: a language-model scanner, driven one line at a time
 * through a line scanner, splits the line, and each scanner token type is mapped to one of the
 * byte ids declared at the end of the class and passed to the abstract HandleToken that derived
 * markers implement. The line scanner's context is carried from line to line: MarkTokens receives
 * the previous line's context, returns the one after this line, and reports whether the next line
 * must be rescanned. The constructor builds both scanners once and shares them across all lines.
 * If that fails, both stay null and each line is emitted as one identifier token.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Base class for every TokenMarker.
	/// </summary>
	internal abstract class AbstractTokenMarker : Controls.Controls.ITokenMarker
	{
		#region ITokenMarker methods

		public abstract bool AfterKeyDown(Controls.Controls.SynEdControl syned, KeyEventArgs e);
		public abstract bool AfterUserInput(Controls.Controls.SynEdControl control, char ch);
		public abstract string AutoIndent(Controls.Controls.SynEdControl control, int nLine);
		public abstract bool BeforeUserInput(Controls.Controls.SynEdControl control, char ch);

		public abstract void FindMatchingBracket(Controls.Controls.SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength);

		public abstract Controls.Controls.Token FindPreSelectionToken(Controls.Controls.SynEdControl syned, int nPosition, out int nLineToken);

		public abstract int GetIndentForLine(Controls.Controls.SynEdControl control, int nLine);

		public object MarkTokens(object prevContext, object currentContext, Controls.Controls.ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested)
		{
			// Both fields are null only when the constructor caught an exception. The whole line
			// then goes out as a single IDENTIFIER span from 0 to stLine.Length, and null is
			// returned as the context, so the next line also starts without one.
			if (_scanner == null || _lineScanner == null)
			{
				// Fallback if scanner or line-scanner is not available.
				HandleToken(tokenHandler, IDENTIFIER, nLine, stLine, 0, stLine.Length, graphics);
				bNextLineRequested = false;
				return null;
			}

			Core.LanguageModel.ILineScannerToken[] tokens;
			// prevContext is cast with "as", so a null context, or an object that is not a
			// line-scanner context, makes the line scan as if it were the first.
			Core.LanguageModel.ILineScannerContext resultingContext = _lineScanner.ScanLine(_scanner, stLine, prevContext as Core.LanguageModel.ILineScannerContext, true, out tokens);

			foreach (Core.LanguageModel.ILineScannerToken token in tokens)
			{
				// Several scanner types share one id (both direct-variable kinds, both duration
				// kinds, single-byte string and comment literals). Undefined and any type not
				// listed emit nothing, which leaves that span without a token.
				switch (token.Type)
				{
					case Core.LanguageModel.TokenType.BooleanLiteral:
						HandleToken(tokenHandler, BOOLEAN, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.CommentLine:
						HandleToken(tokenHandler, COMMENT, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.DocumentationCommentLine:
						HandleToken(tokenHandler, DOC_COMMENT, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.Pragma:
						HandleToken(tokenHandler, PRAGMA, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.DateLiteral:
						HandleToken(tokenHandler, DATE, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.DateAndTimeLiteral:
						HandleToken(tokenHandler, DATE_AND_TIME, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.DirectlyRepresentedVariableLiteral:
					case Core.LanguageModel.TokenType.PartialDirectlyRepresentedVariableLiteral:
						HandleToken(tokenHandler, DIRECT_VARIABLE, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.DoubleByteStringLiteral:
						HandleToken(tokenHandler, DOUBLE_BYTE_STRING, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.DurationLiteral:
					case Core.LanguageModel.TokenType.LongDurationLiteral:
						HandleToken(tokenHandler, DURATION, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.Identifier:
						HandleToken(tokenHandler, IDENTIFIER, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.IntegerLiteral:
						HandleToken(tokenHandler, INTEGER, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.KeywordOrOperator:
						// Keywords and operators come as one scanner type, and the first character
						// tells them apart. "AND" starts with a letter and becomes KEYWORD, while
						// ":=" becomes OPERATOR. This indexing assumes the token starts inside
						// stLine.
						if (Char.IsLetter(stLine[token.LineOffset]) || stLine[token.LineOffset] == '_')
						{
							HandleToken(tokenHandler, KEYWORD, nLine, stLine, token.LineOffset, token.Length, graphics);
						}
						else
						{
							HandleToken(tokenHandler, OPERATOR, nLine, stLine, token.LineOffset, token.Length, graphics);
						}
						break;
					case Core.LanguageModel.TokenType.RealLiteral:
						HandleToken(tokenHandler, REAL, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.SingleByteStringLiteral:
					case Core.LanguageModel.TokenType.SingleByteCommentLiteral:
						HandleToken(tokenHandler, SINGLE_BYTE_STRING, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.TimeOfDayLiteral:
						HandleToken(tokenHandler, TIME_OF_DAY, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.Whitespace:
						// Whitespace uses the control's own WHITESPACE id, not one of this class's
						// ids.
						HandleToken(tokenHandler, Controls.Controls.Token.WHITESPACE, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.ErrorToken:
						HandleToken(tokenHandler, ERROR, nLine, stLine, token.LineOffset, token.Length, graphics);
						break;
					case Core.LanguageModel.TokenType.Undefined:
					default:
						break;
				}
			}

			// Once every scanned token is handed over, an END token at stLine.Length closes the
			// line for the handler.
			tokenHandler.HandleToken(Controls.Controls.Token.END, stLine.Length, 0, graphics, null);

			// The next line is requested in three cases: this line ends inside an unfinished
			// token, the context passed in as currentContext was itself incomplete, or the new
			// context differs from currentContext. A change therefore ripples down line by line
			// until the contexts agree again. resultingContext is dereferenced without a check, so
			// ScanLine must return a context.
			bNextLineRequested = resultingContext.IncompleteTokenType != Core.LanguageModel.TokenType.Undefined ||
				(currentContext is Core.LanguageModel.ILineScannerContext && ((Core.LanguageModel.ILineScannerContext)currentContext).IncompleteTokenType != Core.LanguageModel.TokenType.Undefined ||
				!resultingContext.Equals(currentContext));
			return resultingContext;
		}

		public abstract bool OpenIntellisenseOnUserInput(Controls.Controls.SynEdControl syned);
		public abstract bool ReplaceIntelliSenseToken(Controls.Controls.SynEdControl control, Controls.Controls.Token token);

		/// <summary>
		/// These characters do not break a word, so an identifier with '_' or text containing '#'
		/// or '%' (such as T#5s or %IX0) is taken as one word.
		/// </summary>
		public string NoWordSep
		{
			get { return "_#%"; }
		}
		public string WordBreakChars
		{
			get { return String.Empty; }
		}

		#endregion

		/// <summary>
		/// The scanner is created without source text of its own; MarkTokens feeds it each line
		/// through the line scanner. Any exception here leaves both fields null, which MarkTokens
		/// checks to choose the fallback.
		/// </summary>
		protected AbstractTokenMarker()
		{
			try
			{
				Core.LanguageModel.ILanguageModelManager languageModelMgr = APEnvironment.LanguageModelMgr;
				this._scanner = languageModelMgr.CreateScanner(String.Empty, true, true, true, true);
				if (this._scanner is Core.LanguageModel.IScanner2)
				{
					((Core.LanguageModel.IScanner2)this._scanner).IncludePositionPragmas = true;
				}
				this._lineScanner = APEnvironment.CreateLineScanner();
			}
			catch
			{
				this._scanner = null;
				this._lineScanner = null;
			}
		}

		/// <summary>
		/// Derived markers receive the chosen id together with the token's offset and length within
		/// stLine, and must report it to tokenHandler. MarkTokens calls this once for each
		/// recognized token, in line order.
		/// </summary>
		protected abstract void HandleToken(Controls.Controls.ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics);

		public abstract bool QueryContinueQuickTip(Controls.Controls.SynEdControl syned, int position, ref Controls.Controls.QuickTipData quickTipData, ref int quickTipPosition);
		public abstract void QueryStartQuickTip(Controls.Controls.SynEdControl syned, int position);

		/// <summary>
		/// Syntax ids are 10 to 25 plus ERROR at 100. DiffTokenMarker adds 50 to 52, so any new id
		/// here must stay clear of that range.
		/// </summary>
		public static readonly byte BOOLEAN = 10;
		public static readonly byte DATE = 11;
		public static readonly byte DATE_AND_TIME = 12;
		public static readonly byte DURATION = 13;
		public static readonly byte TIME_OF_DAY = 14;
		public static readonly byte DOUBLE_BYTE_STRING = 15;
		public static readonly byte SINGLE_BYTE_STRING = 16;
		public static readonly byte INTEGER = 17;
		public static readonly byte REAL = 18;
		public static readonly byte COMMENT = 19;
		public static readonly byte PRAGMA = 20;
		public static readonly byte DIRECT_VARIABLE = 21;
		public static readonly byte IDENTIFIER = 22;
		public static readonly byte OPERATOR = 23;
		public static readonly byte KEYWORD = 24;
		public static readonly byte DOC_COMMENT = 25;
		public static readonly byte ERROR = 100;

		/// <summary>
		/// Both scanners are created once in the constructor and reused for every line; null means
		/// scanning is unavailable.
		/// </summary>
		private Core.LanguageModel.IScanner _scanner;
		private Core.LanguageModel.ILineScanner _lineScanner;
	}
}
