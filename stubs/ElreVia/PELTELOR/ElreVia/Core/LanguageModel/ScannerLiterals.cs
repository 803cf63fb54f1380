// Stand-in of the host (IDE core) type ScannerLiterals: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using System.Numerics;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The values of literal tokens as 038 reads them (with out arguments, the sign as an operator and overflow told
    /// apart from other errors); read through <see cref="ScannerExtensions"/>.
    /// </summary>
    public static class ScannerLiterals
    {
        /// <summary>
        /// The magnitude of an integer literal token; <paramref name="op"/> is Negative for a negative literal, else its
        /// type prefix (None without one); <paramref name="bOverflow"/> when its digits are a number too large for 64 bits.
        /// </summary>
        public static void GetInteger(this IScanner scanner, IToken token, out ulong ulValue, out bool bError, out Operator op, out bool bOverflow)
        {
            ulong value = 0;
            bool bPositive = true;
            Operator typeOperator = Operator.None;
            bool error = false;
            scanner.GetInteger(token, ref value, ref bPositive, ref typeOperator, ref error);
            ulValue = value;
            bError = error;
            op = bPositive ? typeOperator : Operator.Negate;
            bOverflow = error && IsTooLarge(scanner.GetTokenText(token));
        }

        /// <summary>The value of a real literal token; <paramref name="op"/> its type prefix; <paramref name="bOverflow"/> when it is beyond a double.</summary>
        public static void GetReal(this IScanner scanner, IToken token, out double dValue, out Operator op, out bool bOverflow)
        {
            double value = 0;
            Operator typeOperator = Operator.None;
            bool error = false;
            scanner.GetReal(token, ref value, ref typeOperator, ref error);
            dValue = value;
            op = typeOperator;
            bOverflow = double.IsInfinity(value);
        }

        /// <summary>The value of a boolean literal token (TRUE, FALSE, BOOL#TRUE, ...); FormatException for another token.</summary>
        public static bool GetBoolean(this IScanner scanner, IToken token)
        {
            string stText = scanner.GetTokenText(token).Trim();
            int nHash = stText.IndexOf('#');
            if (nHash > 0)
                stText = stText.Substring(nHash + 1);
            if (stText.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || stText == "1")
                return true;
            if (stText.Equals("FALSE", StringComparison.OrdinalIgnoreCase) || stText == "0")
                return false;
            throw new FormatException("No boolean literal: " + scanner.GetTokenText(token));
        }

        /// <summary>Whether the digits of an integer literal (with type prefix, sign and radix) are a number beyond 64 bits.</summary>
        static bool IsTooLarge(string stText)
        {
            stText = (stText ?? string.Empty).Replace("_", string.Empty);
            int nHash = stText.IndexOf('#');
            if (nHash > 0 && !char.IsDigit(stText[0]))
                stText = stText.Substring(nHash + 1);
            stText = stText.TrimStart('-', '+');
            int nBase = 10;
            nHash = stText.IndexOf('#');
            if (nHash > 0)
            {
                if (!int.TryParse(stText.Substring(0, nHash), out nBase))
                    return false;
                stText = stText.Substring(nHash + 1);
            }
            if (stText.Length == 0)
                return false;
            BigInteger value = BigInteger.Zero;
            foreach (char c in stText)
            {
                int nDigit = Uri.IsHexDigit(c) ? Convert.ToInt32(c.ToString(), 16) : -1;
                if (nDigit < 0 || nDigit >= nBase)
                    return false;
                value = value * nBase + nDigit;
            }
            return value > ulong.MaxValue;
        }
    }
}
