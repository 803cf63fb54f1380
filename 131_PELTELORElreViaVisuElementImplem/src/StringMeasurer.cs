using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
    /// <summary>
    /// Implements the interface @iStringApproxMeasurer for @iAlarmTable
    /// </summary>
    internal sealed class StringMeasurer : IStringApproxMeasurer
    {
        private const string LINE_BREAK_CHARACTER = "\r\n";
        private static readonly string[] LINE_BREAK_CHARACTERS = new string[] { LINE_BREAK_CHARACTER };

        /// <summary>
        /// Does nothing; the representative characters are not measured.
        /// </summary>
        /// <param name="pabyCharWidths">array to receive the width of all representative characters in @apabyRepCharWidths</param>
        /// <param name="pCurrentClientData">current client data</param>
        /// <param name="globalContext">global context</param>
        public void MeasureRepresentativeCharacters(short[] pabyCharWidths, IVisuStructClientData pCurrentClientData, IGlobalContext globalContext)
        {
        }

        /// <summary>
        /// Must be called from command thread, if waiting for Client Data reply is finished
        /// </summary>
        /// <param name="pabyCharWidths">array to receive the width of all representative characters in @apabyRepCharWidths</param>
        /// <param name="pEvent">current event</param>
        /// <param name="globalContext">global context</param>
        /// <returns>always true</returns>
        public bool FinishMeasureRepresentativeCharacters(short[] pabyCharWidths, IVisuStructEvent pEvent, IGlobalContext globalContext)
        {
            // Nothing is measured asynchronously, so there is never a reply to wait for.
            return true;
        }

        /// <summary>
        /// Adjust the string to the contents of pabyString, the font @sFontName, with @dwFontFlags and the size @iFontHeight,
        /// so that the resulting text will fit into the given area in @maAreaDescription.
        /// This means, the string will eventually contain CR/LF characters.
        /// Also the size of the resulting string will be measured and returned in @pStatisticData.
		///	Note: Neither in nor out string (in @pbyString or @pbyAdjustedString) is zero terminated!
		///	Therefore the size of the destination buffer (@pbyAdjustedString) is passed separately in @iBufferSize.
		///	When calculating the line break positions (returned in @pabyLineBreaks) stop at '\0' characters.
        /// </summary>
        /// <param name="pabyCharWidths">array containing the width of all representative characters in @apabyRepCharWidths</param>
        /// <param name="pbyString">string to be adjusted</param>
        /// <param name="iBufferSize">size of the buffer pbyAdjustedString in chars - 0 means no conversion required</param>
        /// <param name="sFontName">font name</param>
        /// <param name="iFontHeight">font height</param>
        /// <param name="dwFontFlags">font flags</param>
        /// <param name="iMaxLength">maximum length of the string in pixel</param>
        /// <param name="iLength">length of adjusted string in pixel</param>
        /// <param name="iCountLines">count of lines of the adjusted string (including line breaks due to too long lines as well as line breaks due to CR/LF characters in the original string)</param>
        /// <param name="globalContext">global context</param>
        /// <returns>adjusted string = input string with eventually inserted CR/LF characters</returns>
        public char[] MeasureStringApproximately(short[] pabyCharWidths, char[] pbyString, short iBufferSize, string sFontName, short iFontHeight, long dwFontFlags, short iMaxLength, ShortWrapper iLength, ShortWrapper iCountLines, IGlobalContext globalContext)
        {
			char[] abyResult = pbyString;
			if (pbyString != null)
			{
	            // GraphicsUnit.Pixel makes the font height a pixel size, matching the pixel limit
	            // in iMaxLength.
	            Font font = new Font(sFontName, iFontHeight, (FontStyle)dwFontFlags, GraphicsUnit.Pixel);
				int iIndex = 0;
				bool bStringFinished = false;
				while ((!bStringFinished) && (iIndex < pbyString.Length))
				{
					// Scanning stops at the first '\0'. Without one, the input comes back
					// unchanged and the widths are not measured.
					bStringFinished = (pbyString[iIndex] == '\0');
					if (!bStringFinished)
						iIndex++;
				}
				if (bStringFinished)
				{
					string stString = new string(pbyString, 0, iIndex);
					// A buffer size of 0 means measure only. The text is returned without inserted
					// breaks, but the width and line count are still computed.
					string stMeasured = MeasureString(stString, font, iMaxLength, iBufferSize != 0, out iLength.value, out iCountLines.value);
					abyResult = AlarmTableComplexElementCall.ToIecCharArray(stMeasured);
				}
			}
			// At least one line is always reported, even for empty or unterminated input.
			if (iCountLines.value == 0)
				iCountLines.value = 1;
			return abyResult;
        }

        private string MeasureString(string stString, Font font, short iMaxLength, bool bInsertLineBreaks, out short sLength, out short sCountLines)
        {
            string stResult = stString;
            sLength = 0;
            sCountLines = 0;
            // Only CR/LF pairs separate lines. StringSplitOptions.None keeps empty segments, so
            // "a\r\n\r\nb" counts as three lines, including the blank one.
            string[] astringSplits = stString.Split(LINE_BREAK_CHARACTERS, Int32.MaxValue, StringSplitOptions.None);
            for (int i = 0; i < astringSplits.Length; i++)
            {
                short sMeasuredLength = 0;
                short sMeasuredLines = 0;
                astringSplits[i] = MeasureLine(astringSplits[i], font, iMaxLength, bInsertLineBreaks, out sMeasuredLength, out sMeasuredLines);
                sCountLines += sMeasuredLines;
                // The reported width is that of the widest line over all segments.
                sLength = Math.Max(sMeasuredLength, sLength);
            }
            if (bInsertLineBreaks)
                stResult = String.Join(LINE_BREAK_CHARACTER, astringSplits);
            return stResult;
        }

        private string MeasureLine(string stString, Font font, short iMaxLength, bool bInsertLineBreaks, out short sLength, out short sCountLines)
        {
            string stResult = stString;
            sLength = 0;
            sCountLines = 0;
            // The whole line is measured first. If it fits, it stays as a single line and no word
            // splitting is done.
            Size szString = TextRenderer.MeasureText(stString, font);
            if (szString.Width > iMaxLength)
            {
                string[] astringWords = stString.Split(' ');
                List<string> listMeasuredLines = new List<string>();
                string stCurrentMeasured = String.Empty;
                int iCurrentResult = 0;
                int iCurrentStringResult = 0;
                int i = 0;
                StringBuilder sb = new StringBuilder();
                while (i < astringWords.Length)
                {
                    // A separating blank is added only once the current line holds measured text.
                    if (0 < iCurrentStringResult)
                        sb.Append(" ");
                    sb.Append(astringWords[i]);
                    string stCurrentTest = sb.ToString();
                    Size szCurrentTest = new Size(10, 20);
                    // NoPadding measures the text without the extra side padding, so successive
                    // word widths can be compared directly with iMaxLength. SingleLine keeps Mono
                    // from wrapping the text at the proposed width.
                    szCurrentTest = TextRenderer.MeasureText(stCurrentTest, font, szCurrentTest, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine);
                    // A word wider than the line on a line of its own stays there (too wide).
                    if (szCurrentTest.Width <= iMaxLength || iCurrentStringResult == 0)
                    {
                        stCurrentMeasured = stCurrentTest;
                        iCurrentResult = szCurrentTest.Width;
                    }
                    else
                    {
                        if (bInsertLineBreaks)
                            listMeasuredLines.Add(stCurrentMeasured);
                        sCountLines++;
                        // Stepping back here and forward again at the end of the loop retries the
                        // word that overflowed, as the first word of a fresh line.
                        i--;
                        // The width of the line just closed is the width of the last candidate
                        // that still fit.
                        sLength = Math.Max(sLength, (short)iCurrentResult);
                        // A zero width marks the line as empty, so the retried word gets no
                        // leading space.
                        szCurrentTest.Width = 0;
                        sb = new StringBuilder();
                    }
                    iCurrentStringResult = szCurrentTest.Width;
                    i++;
                }
                // The last pending line is always counted, so a wrapped line yields at least one
                // line. For example, with a limit of 100, "aa bb" at 80 and "aa bb cc" at 120, the
                // result is "aa bb" and "cc", giving 2 lines.
                listMeasuredLines.Add(stCurrentMeasured);
                sCountLines += 1;
                sLength = Math.Max(sLength, (short)iCurrentResult);
                if (bInsertLineBreaks)
                    stResult = String.Join(LINE_BREAK_CHARACTER, listMeasuredLines);
            }
            else
            {
                sLength = (short)szString.Width;
                sCountLines = 1;
            }
            return stResult;
        }
    }
}
