// Stand-in of the host (IDE core) type TextUtilities: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Helpers for lines of text: words, leading and trailing white space, tabs.</summary>
    public static class TextUtilities
    {
        /// <summary>Where the word around the offset starts (letters, digits, '_' and the extra characters are word characters).</summary>
        public static int FindWordStart(string stLine, int nOffset, string stExtraWordChars = null)
        {
            int nStart = Math.Max(0, Math.Min(nOffset, stLine.Length));
            while (nStart > 0 && IsWordChar(stLine[nStart - 1], stExtraWordChars))
                nStart--;
            return nStart;
        }

        /// <summary>Where the word around the offset ends.</summary>
        public static int FindWordEnd(string stLine, int nOffset, string stExtraWordChars = null)
        {
            int nEnd = Math.Max(0, Math.Min(nOffset, stLine.Length));
            while (nEnd < stLine.Length && IsWordChar(stLine[nEnd], stExtraWordChars))
                nEnd++;
            return nEnd;
        }

        /// <summary>The number of white space characters at the start of the line.</summary>
        public static int GetLeadingWhitespace(string stLine)
        {
            int n = 0;
            while (n < stLine.Length && char.IsWhiteSpace(stLine[n]))
                n++;
            return n;
        }

        /// <summary>The number of white space characters at the end of the line (none for a line of white space only).</summary>
        public static int GetTrailingWhitespace(string stLine)
        {
            int nLeading = GetLeadingWhitespace(stLine);
            int n = 0;
            while (n < stLine.Length - nLeading && char.IsWhiteSpace(stLine[stLine.Length - 1 - n]))
                n++;
            return n;
        }

        /// <summary>Replaces each full tab width of leading spaces by a tab.</summary>
        public static string SpacesToTabs(string stText, int nTabSize)
        {
            if (nTabSize <= 0)
                return stText;
            int nSpaces = 0;
            while (nSpaces < stText.Length && stText[nSpaces] == ' ')
                nSpaces++;
            StringBuilder sb = new StringBuilder();
            sb.Append('\t', nSpaces / nTabSize);
            sb.Append(' ', nSpaces % nTabSize);
            sb.Append(stText, nSpaces, stText.Length - nSpaces);
            return sb.ToString();
        }

        static bool IsWordChar(char c, string stExtraWordChars)
        {
            return char.IsLetterOrDigit(c) || c == '_' || (stExtraWordChars != null && stExtraWordChars.IndexOf(c) >= 0);
        }
    }
}
