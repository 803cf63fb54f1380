// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MTokenizer: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// Reads the tokens of a module declaration: identifiers, operators, literals ('string', "wstring", integers and
    /// radix literals 16#FF, reals 1.5, TRUE/FALSE, time literals T#5s), skipping blanks and comments (// ..., (* ... *)).
    /// </summary>
    public static class MTokenizer
    {
        static readonly string[] s_operators = { ":=", "..", "=>", "<=", ">=", "<>", ";", ":", ".", ",", "[", "]", "(", ")", "|", "+", "-", "*", "/", "=", "<", ">", "^", "&", "#" };

        static readonly string[] s_timePrefixes = { "T", "TIME", "LTIME", "TOD", "TIME_OF_DAY", "D", "DATE", "DT", "DATE_AND_TIME" };

        /// <summary>The tokens of the text, ended by an end-of-input token; what can't be read is an error in the messages (with the position).</summary>
        public static List<MToken> Read(string stText, IList<string> errors)
        {
            var tokens = new List<MToken>();
            int i = 0, nLine = 1, nLineStart = 0;
            stText = stText ?? string.Empty;
            while (true)
            {
                // blanks and comments
                while (i < stText.Length)
                {
                    char c = stText[i];
                    if (c == '\n') { i++; nLine++; nLineStart = i; }
                    else if (char.IsWhiteSpace(c)) i++;
                    else if (c == '/' && i + 1 < stText.Length && stText[i + 1] == '/')
                    {
                        while (i < stText.Length && stText[i] != '\n') i++;
                    }
                    else if (c == '(' && i + 1 < stText.Length && stText[i + 1] == '*')
                    {
                        i += 2;
                        while (i < stText.Length && !(stText[i] == '*' && i + 1 < stText.Length && stText[i + 1] == ')'))
                        {
                            if (stText[i] == '\n') { nLine++; nLineStart = i + 1; }
                            i++;
                        }
                        i = Math.Min(i + 2, stText.Length);
                    }
                    else break;
                }
                int nStart = i;
                Func<int, ITokPos> pos = end => new TokPos(nLine, nStart - nLineStart + 1, end - nStart);
                if (i >= stText.Length)
                {
                    tokens.Add(new MToken(EMTokenType.EOI, string.Empty, pos(i)));
                    return tokens;
                }
                char ch = stText[i];
                if (char.IsLetter(ch) || ch == '_')
                {
                    while (i < stText.Length && (char.IsLetterOrDigit(stText[i]) || stText[i] == '_')) i++;
                    string stId = stText.Substring(nStart, i - nStart);
                    if (i < stText.Length && stText[i] == '#' && Array.Exists(s_timePrefixes, p => string.Equals(p, stId, StringComparison.OrdinalIgnoreCase)))
                    {
                        i++;
                        while (i < stText.Length && (char.IsLetterOrDigit(stText[i]) || stText[i] == '_' || stText[i] == '.' || stText[i] == ':' || stText[i] == '-')) i++;
                        string stLit = stText.Substring(nStart, i - nStart);
                        tokens.Add(new MTokenLit(TypeClass.Time, stLit, stLit, pos(i)));
                    }
                    else if (string.Equals(stId, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(stId, "FALSE", StringComparison.OrdinalIgnoreCase))
                        tokens.Add(new MTokenLit(TypeClass.Bool, string.Equals(stId, "TRUE", StringComparison.OrdinalIgnoreCase), stId, pos(i)));
                    else
                        tokens.Add(new MTokenId(stId, pos(i)));
                }
                else if (char.IsDigit(ch))
                {
                    while (i < stText.Length && (char.IsDigit(stText[i]) || stText[i] == '_')) i++;
                    if (i < stText.Length && stText[i] == '#')
                    {
                        int nRadix = int.Parse(stText.Substring(nStart, i - nStart).Replace("_", ""), CultureInfo.InvariantCulture);
                        int nDigits = ++i;
                        while (i < stText.Length && (char.IsLetterOrDigit(stText[i]) || stText[i] == '_')) i++;
                        string stLit = stText.Substring(nStart, i - nStart);
                        ulong ulValue;
                        if ((nRadix == 2 || nRadix == 8 || nRadix == 16) && TryParseRadix(stText.Substring(nDigits, i - nDigits).Replace("_", ""), nRadix, out ulValue))
                            tokens.Add(new MTokenIntLit(ulValue, stLit, pos(i)));
                        else
                            errors.Add(string.Format("{0}:{1}: invalid literal '{2}'", nLine, nStart - nLineStart + 1, stLit));
                    }
                    else if (i + 1 < stText.Length && stText[i] == '.' && char.IsDigit(stText[i + 1]))
                    {
                        i++;
                        while (i < stText.Length && (char.IsDigit(stText[i]) || stText[i] == '_')) i++;
                        if (i < stText.Length && (stText[i] == 'e' || stText[i] == 'E'))
                        {
                            int nExp = i + 1;
                            if (nExp < stText.Length && (stText[nExp] == '+' || stText[nExp] == '-')) nExp++;
                            if (nExp < stText.Length && char.IsDigit(stText[nExp]))
                            {
                                i = nExp;
                                while (i < stText.Length && char.IsDigit(stText[i])) i++;
                            }
                        }
                        string stLit = stText.Substring(nStart, i - nStart);
                        tokens.Add(new MTokenLit(TypeClass.LReal, double.Parse(stLit.Replace("_", ""), CultureInfo.InvariantCulture), stLit, pos(i)));
                    }
                    else
                    {
                        string stLit = stText.Substring(nStart, i - nStart);
                        ulong ulValue;
                        if (ulong.TryParse(stLit.Replace("_", ""), NumberStyles.None, CultureInfo.InvariantCulture, out ulValue))
                            tokens.Add(new MTokenIntLit(ulValue, stLit, pos(i)));
                        else
                            errors.Add(string.Format("{0}:{1}: invalid literal '{2}'", nLine, nStart - nLineStart + 1, stLit));
                    }
                }
                else if (ch == '\'' || ch == '"')
                {
                    i++;
                    var value = new System.Text.StringBuilder();
                    bool bClosed = false;
                    while (i < stText.Length)
                    {
                        if (stText[i] == ch)
                        {
                            if (i + 1 < stText.Length && stText[i + 1] == ch) { value.Append(ch); i += 2; continue; }
                            i++;
                            bClosed = true;
                            break;
                        }
                        if (stText[i] == '\n') { nLine++; nLineStart = i + 1; }
                        value.Append(stText[i++]);
                    }
                    if (!bClosed)
                        errors.Add(string.Format("{0}:{1}: unterminated string", nLine, nStart - nLineStart + 1));
                    tokens.Add(new MTokenLit(ch == '"' ? TypeClass.WString : TypeClass.String, value.ToString(), stText.Substring(nStart, i - nStart), pos(i)));
                }
                else
                {
                    string stOp = Array.Find(s_operators, o => string.CompareOrdinal(stText, i, o, 0, o.Length) == 0);
                    if (stOp == null)
                    {
                        errors.Add(string.Format("{0}:{1}: unexpected character '{2}'", nLine, nStart - nLineStart + 1, ch));
                        i++;
                        continue;
                    }
                    i += stOp.Length;
                    tokens.Add(new MTokenOp(stOp, pos(i)));
                }
            }
        }

        static bool TryParseRadix(string stDigits, int nRadix, out ulong ulValue)
        {
            ulValue = 0;
            if (stDigits.Length == 0)
                return false;
            try
            {
                ulValue = Convert.ToUInt64(stDigits, nRadix);
                return true;
            }
            catch (FormatException) { return false; }
            catch (OverflowException) { return false; }
        }
    }
}
