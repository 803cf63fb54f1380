/*
 * Prepares a document's text for syntax-coloured printing and hands page rendering to SynPrint.
 * The constructor builds a style table from the editor's colour options and scans the text line by
 * line. Each token becomes chunks tagged with a style id and line number, with whitespace runs
 * split from other characters and a line-break chunk closing each line. It then chooses the line
 * range to print: either the whole document or the lines covered by a position and length.
 * PrintPage only forwards to that SynPrint and prints nothing when the position could not be
 * located.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
	class TextPrintPainter : IPrintPainter
	{
		#region fields
		/// <summary>
		/// Stays null when the constructor cannot find the line for the given position; PrintPage
		/// checks for this case.
		/// </summary>
		private SynPrint _synPrint;
		#endregion
		
		#region methods
		/// <summary>
		/// Pass nPosition -1 or nLength 0 to print every line. Otherwise nPosition is a packed
		/// value that PositionHelper splits into a line id and a character position, and nLength
		/// counts characters from there.
		/// </summary>
		public TextPrintPainter(ITextDocument textDocument, long nPosition, int nLength)
		{
			// Each token id gets the current foreground colour, background colour and font style
			// from OptionsHelper, so the printout follows the editor's colour settings as they are
			// at construction time.
			Properties properties = new Properties();
			properties.SyntaxStyles[AbstractTokenMarker.BOOLEAN] = new SyntaxStyle(
				properties,
				OptionsHelper.BooleanForegroundColor,
				OptionsHelper.BooleanBackgroundColor,
				OptionsHelper.BooleanFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.DATE] = new SyntaxStyle(
				properties,
				OptionsHelper.DateForegroundColor,
				OptionsHelper.DateBackgroundColor,
				OptionsHelper.DateFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.DATE_AND_TIME] = new SyntaxStyle(
				properties,
				OptionsHelper.DateAndTimeForegroundColor,
				OptionsHelper.DateAndTimeBackgroundColor,
				OptionsHelper.DateAndTimeFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.DURATION] = new SyntaxStyle(
				properties,
				OptionsHelper.DurationForegroundColor,
				OptionsHelper.DurationBackgroundColor,
				OptionsHelper.DurationFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.TIME_OF_DAY] = new SyntaxStyle(
				properties,
				OptionsHelper.TimeOfDayForegroundColor,
				OptionsHelper.TimeOfDayBackgroundColor,
				OptionsHelper.TimeOfDayFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.DOUBLE_BYTE_STRING] = new SyntaxStyle(
				properties,
				OptionsHelper.DoubleByteStringForegroundColor,
				OptionsHelper.DoubleByteStringBackgroundColor,
				OptionsHelper.DoubleByteStringFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.SINGLE_BYTE_STRING] = new SyntaxStyle(
				properties,
				OptionsHelper.SingleByteStringForegroundColor,
				OptionsHelper.SingleByteStringBackgroundColor,
				OptionsHelper.SingleByteStringFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.INTEGER] = new SyntaxStyle(
				properties,
				OptionsHelper.IntegerForegroundColor,
				OptionsHelper.IntegerBackgroundColor,
				OptionsHelper.IntegerFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.REAL] = new SyntaxStyle(
				properties,
				OptionsHelper.RealForegroundColor,
				OptionsHelper.RealBackgroundColor,
				OptionsHelper.RealFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.COMMENT] = new SyntaxStyle(
				properties,
				OptionsHelper.CommentForegroundColor,
				OptionsHelper.CommentBackgroundColor,
				OptionsHelper.CommentFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.DOC_COMMENT] = new SyntaxStyle(
				properties,
				OptionsHelper.DocCommentForegroundColor,
				OptionsHelper.DocCommentBackgroundColor,
				OptionsHelper.DocCommentFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.PRAGMA] = new SyntaxStyle(
				properties,
				OptionsHelper.PragmaForegroundColor,
				OptionsHelper.PragmaBackgroundColor,
				OptionsHelper.PragmaFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.DIRECT_VARIABLE] = new SyntaxStyle(
				properties,
				OptionsHelper.DirectVariableForegroundColor,
				OptionsHelper.DirectVariableBackgroundColor,
				OptionsHelper.DirectVariableFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.IDENTIFIER] = new SyntaxStyle(
				properties,
				OptionsHelper.IdentifierForegroundColor,
				OptionsHelper.IdentifierBackgroundColor,
				OptionsHelper.IdentifierFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.OPERATOR] = new SyntaxStyle(
				properties,
				OptionsHelper.OperatorForegroundColor,
				OptionsHelper.OperatorBackgroundColor,
				OptionsHelper.OperatorFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.KEYWORD] = new SyntaxStyle(
				properties,
				OptionsHelper.KeywordForegroundColor,
				OptionsHelper.KeywordBackgroundColor,
				OptionsHelper.KeywordFontStyle);
			properties.SyntaxStyles[AbstractTokenMarker.ERROR] = new SyntaxStyle(
				properties,
				OptionsHelper.ErrorForegroundColor,
				OptionsHelper.ErrorBackgroundColor,
				OptionsHelper.ErrorFontStyle);


			List<SynPrintChunk> synPrintChunks = new List<SynPrintChunk>();
			// One scanner is created over the whole text, and each line is scanned with it below.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(textDocument.Text, true, true, true, true);
			Debug.Assert(scanner != null);
			StringReader stringReader = new StringReader(textDocument.Text);
			ILineScanner lineScanner = APEnvironment.CreateLineScanner();
			Debug.Assert(lineScanner != null);
			// Starts as null for the first line. The context returned by each ScanLine call is fed
			// into the next one, so scanner state can carry from one line into the next.
			ILineScannerContext lineScannerContext = null;
			string sLine;
			int nLine = 0;
			// ReadLine strips the line terminators, so the loop adds one back per line further
			// down. nLine counts from 0 and becomes the line number on every chunk.
			while ((sLine = stringReader.ReadLine()) != null)
			{
				ILineScannerToken[] lineScannerTokens;
				lineScannerContext = lineScanner.ScanLine(
					scanner,
					sLine,
					lineScannerContext,
					true, out lineScannerTokens);
				Debug.Assert(lineScannerTokens != null);
				// Tokens are located within sLine by LineOffset and Length, and each token's
				// substring is cut and styled according to its type.
				foreach (ILineScannerToken lineScannerToken in lineScannerTokens)
				{
					switch (lineScannerToken.Type)
					{
						case TokenType.Boolean:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.BOOLEAN,
								nLine));
							break;
						case TokenType.Comment:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.COMMENT,
								nLine));
							break;
						case TokenType.DocComment:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.DOC_COMMENT,
								nLine));
							break;
						case TokenType.Pragma:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.PRAGMA,
								nLine));
							break;
						case TokenType.Date:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.DATE,
								nLine));
							break;
						case TokenType.DateAndTime:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.DATE_AND_TIME,
								nLine));
							break;
						case TokenType.DirectVariableAbsolute:
						case TokenType.DirectVariableLocated:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.DIRECT_VARIABLE,
								nLine));
							break;
						case TokenType.DoubleByteString:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.DOUBLE_BYTE_STRING,
								nLine));
							break;
						case TokenType.Duration:
						case TokenType.LongDuration:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.DURATION,
								nLine));
							break;
						// Identifier shares the default branch, so any token type not listed here
						// prints in identifier style.
						case TokenType.Identifier:
						default:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.IDENTIFIER,
								nLine));
							break;
						case TokenType.Integer:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.INTEGER,
								nLine));
							break;
						case TokenType.Keyword:
							// Keyword tokens that begin with a letter get keyword style. Those
							// that begin with any other character, such as a symbol, get operator
							// style.
							if (char.IsLetter(sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length), 0))
							{
								synPrintChunks.AddRange(CreateSynPrintChunks(
									sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
									AbstractTokenMarker.KEYWORD,
									nLine));
							}
							else
							{
								synPrintChunks.AddRange(CreateSynPrintChunks(
									sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
									AbstractTokenMarker.OPERATOR,
									nLine));
							}
							break;
						case TokenType.Real:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.REAL,
								nLine));
							break;
						case TokenType.SingleByteString:
						case TokenType.Text:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.SINGLE_BYTE_STRING,
								nLine));
							break;
						case TokenType.TimeOfDay:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.TIME_OF_DAY,
								nLine));
							break;
						// Comment-begin tokens are printed under the whitespace id, not the
						// comment style.
						case TokenType.CommentBegin:
						case TokenType.Whitespace:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								Token.WHITESPACE,
								nLine));
							break;
						case TokenType.Error:
							synPrintChunks.AddRange(CreateSynPrintChunks(
								sLine.Substring(lineScannerToken.LineOffset, lineScannerToken.Length),
								AbstractTokenMarker.ERROR,
								nLine));
							break;
					}
				}
				// Restores the line break that ReadLine removed. Both characters are whitespace,
				// so this always yields a single chunk tagged with the current line.
				synPrintChunks.AddRange(CreateSynPrintChunks(
					"\r\n",
					Token.WHITESPACE,
					nLine));
				nLine++;
			}

			// Only a real position with a non-zero length limits the output to the lines it
			// covers; every other case prints the whole document.
			if (nPosition != -1 && nLength != 0)
			{
				long nUniqueID;
				short nCharPos;
				PositionHelper.SplitPosition(nPosition, out nUniqueID, out nCharPos);
				int nBeginLine = textDocument.FindLineById(nUniqueID);
				// If the line id is unknown, the chunks built above are dropped and _synPrint
				// stays null, so PrintPage outputs nothing.
				if (nBeginLine < 0)
				{
					_synPrint = null;
					return;
				}
				int nCharOffset = textDocument.GetLineStartOffset(nBeginLine) + nCharPos;
				// Example: the line starts at document offset 100, nCharPos is 5 and nLength is
				// 30, which gives nCharOffset 105 and nEndCharOffset 135. The end line is then
				// whichever line contains offset 135.
				int nEndCharOffset = nCharOffset + nLength;
				// the search ends at the last line
				int nEndLine = Math.Min(textDocument.FindLineByOffset(nEndCharOffset), textDocument.LineCount - 1);

				// Min and Max pass the range to SynPrint in order even when the end lookup returns
				// a line index below the begin line.
				_synPrint = new SynPrint(synPrintChunks.ToArray(), properties, Math.Min(nBeginLine, nEndLine), Math.Max(nBeginLine, nEndLine));
			}
			else
			{
				// All lines from 0 to the last line are printed, and nLine above numbers them the
				// same way.
				_synPrint = new SynPrint(synPrintChunks.ToArray(), properties, 0, textDocument.LineCount - 1);
			}
		}

		/// <summary>
		/// Splits text into alternating runs of whitespace and non-whitespace, and every run
		/// carries the same id and line. Example: "ab  c" starts as non-whitespace. At position 2 a
		/// space switches the run, and "ab" is yielded. At position 4 'c' switches back, and "  "
		/// is yielded. After the loop, "c" remains and is yielded. Whitespace inside a comment
		/// therefore keeps the comment's id. Empty text yields no chunks.
		/// </summary>
		private static IEnumerable<SynPrintChunk> CreateSynPrintChunks(string text, byte id, int line)
		{
			if (text.Length > 0)
			{
				// The type of the first character sets the state of the first run, which is why
				// the loop starts at position 1.
				bool inWhitespace = char.IsWhiteSpace(text[0]);
				int startPos = 0;
				for (int pos = 1; pos < text.Length; pos++)
				{
					// A chunk is cut only where the character type changes. Consecutive characters
					// of the same type extend the current run.
					if ((char.IsWhiteSpace(text[pos]) && !inWhitespace)
						|| (!char.IsWhiteSpace(text[pos]) && inWhitespace != false))
					{
						yield return new SynPrintChunk(text.Substring(startPos, pos - startPos), id, line);
						startPos = pos;
						inWhitespace = !inWhitespace;
					}
				}
				// Yields the last run, which has no change of type after it to trigger a cut
				// inside the loop.
				if (startPos < text.Length)
				{
					yield return new SynPrintChunk(text.Substring(startPos), id, line);
				}
			}
		}

		#region IPrintPainter Members

		/// <summary>
		/// Rendering, including the returned flag and the consumed height, comes entirely from
		/// SynPrint for the line range chosen in the constructor.
		/// </summary>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			if (_synPrint != null)
			{
				return _synPrint.PrintPage(g, pageRect, out nConsumedHeight);
			}
			else
			{
				// When there is nothing to print, the method reports zero height and returns
				// false.
				nConsumedHeight = 0;
				return false;
			}
		}

		#endregion

		#endregion
	}
}
