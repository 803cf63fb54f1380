// Stand-in of the host (IDE core) type ScannerExtensions: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The scanner read with a ref token (as some callers spell GetNext): the full scanner, which
    /// tells keywords, operators, literals and comments apart.
    /// </summary>
    public static class ScannerExtensions
    {
        public static TokenType GetNext(this IScanner scanner, ref IToken token)
        {
            StandIn.Scanner standIn = scanner as StandIn.Scanner;
            if (standIn != null)
                return standIn.GetNextToken(ref token);
            IToken next;
            TokenType type = scanner.GetNext(out next);
            token = next;
            return type;
        }

        /// <summary>
        /// The value of an integer literal token (5, -5, 16#FF, 2#1010, INT#5, INT#16#FF): its magnitude, its sign and
        /// the type prefix (Operator.None when it has none); bError when the text is no integer or too large.
        /// </summary>
        public static void GetInteger(this IScanner scanner, IToken token, ref ulong ulValue, ref bool bPositive, ref Operator typeOperator, ref bool bError)
        {
            string stText = scanner.GetTokenText(token).Replace("_", string.Empty);
            typeOperator = Operator.None;
            int nHash = stText.IndexOf('#');
            if (nHash > 0 && !char.IsDigit(stText[0]))
            {
                typeOperator = scanner.StrToOpr(stText.Substring(0, nHash));
                stText = stText.Substring(nHash + 1);
            }
            bPositive = !stText.StartsWith("-");
            stText = stText.TrimStart('-', '+');
            int nBase = 10;
            nHash = stText.IndexOf('#');
            if (nHash > 0)
            {
                if (!int.TryParse(stText.Substring(0, nHash), out nBase) || (nBase != 2 && nBase != 8 && nBase != 10 && nBase != 16))
                {
                    bError = true;
                    return;
                }
                stText = stText.Substring(nHash + 1);
            }
            try
            {
                ulValue = Convert.ToUInt64(stText, nBase);
                bError = false;
            }
            catch (Exception)
            {
                bError = true;
            }
        }

        /// <summary>The value of a real literal token (1.5, REAL#1.5, 1.0E3) and its type prefix; bError when it is none.</summary>
        public static void GetReal(this IScanner scanner, IToken token, ref double dValue, ref Operator typeOperator, ref bool bError)
        {
            string stText = scanner.GetTokenText(token).Replace("_", string.Empty);
            typeOperator = Operator.None;
            int nHash = stText.IndexOf('#');
            if (nHash > 0)
            {
                typeOperator = scanner.StrToOpr(stText.Substring(0, nHash));
                stText = stText.Substring(nHash + 1);
            }
            bError = !double.TryParse(stText, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        /// <summary>The milliseconds of a TIME literal (T#1s200ms); bError when it is none or does not fit.</summary>
        public static void GetDuration(this IScanner scanner, IToken token, ref uint nMilliseconds, ref bool bError)
        {
            decimal dNanoseconds;
            bError = !TryDuration(scanner.GetTokenText(token), out dNanoseconds) || dNanoseconds / 1000000m > uint.MaxValue;
            if (!bError)
                nMilliseconds = (uint)(dNanoseconds / 1000000m);
        }

        /// <summary>The nanoseconds of an LTIME literal (LTIME#1ms5us); bError when it is none or does not fit.</summary>
        public static void GetLDuration(this IScanner scanner, IToken token, ref ulong nNanoseconds, ref bool bError)
        {
            decimal dNanoseconds;
            bError = !TryDuration(scanner.GetTokenText(token), out dNanoseconds) || dNanoseconds > ulong.MaxValue;
            if (!bError)
                nNanoseconds = (ulong)dNanoseconds;
        }

        static readonly Regex DURATION = new Regex(@"^(?:L?T|L?TIME)#(?<sign>-)?(?<parts>(?:\d+(?:\.\d+)?(?:d|h|ms|m|s|us|ns))+)$", RegexOptions.IgnoreCase);
        static readonly Regex DURATION_PART = new Regex(@"(?<n>\d+(?:\.\d+)?)(?<unit>ms|us|ns|d|h|m|s)", RegexOptions.IgnoreCase);

        /// <summary>The nanoseconds of a duration literal (d, h, m, s, ms, us, ns parts).</summary>
        static bool TryDuration(string stText, out decimal dNanoseconds)
        {
            dNanoseconds = 0;
            Match match = DURATION.Match((stText ?? string.Empty).Replace("_", string.Empty));
            if (!match.Success || match.Groups["sign"].Success)
                return false;
            foreach (Match part in DURATION_PART.Matches(match.Groups["parts"].Value))
            {
                decimal dValue = decimal.Parse(part.Groups["n"].Value, CultureInfo.InvariantCulture);
                switch (part.Groups["unit"].Value.ToLowerInvariant())
                {
                    case "d": dNanoseconds += dValue * 86400000000000m; break;
                    case "h": dNanoseconds += dValue * 3600000000000m; break;
                    case "m": dNanoseconds += dValue * 60000000000m; break;
                    case "s": dNanoseconds += dValue * 1000000000m; break;
                    case "ms": dNanoseconds += dValue * 1000000m; break;
                    case "us": dNanoseconds += dValue * 1000m; break;
                    default: dNanoseconds += dValue; break;
                }
            }
            return true;
        }
    }
}
