// Stand-in of the host (IDE core) type ConverterFromIEC: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Reads IEC integer literals: an optional type prefix (UDINT#), a sign, an optional radix
    /// (2#, 8#, 16#) and digits with underscores between them.
    /// </summary>
    internal class ConverterFromIEC : IConverterFromIEC
    {
        public void GetInteger(string stLiteral, out object value, out TypeClass typeClass)
        {
            if (stLiteral == null)
                throw new ArgumentNullException("stLiteral");
            string stText = stLiteral.Trim().Replace("_", "");
            TypeClass? prefixType = null;
            int nHash = stText.IndexOf('#');
            if (nHash > 0 && !char.IsDigit(stText[0]))
            {
                TypeClass named;
                if (!Enum.TryParse(stText.Substring(0, nHash), true, out named))
                    throw new FormatException("Unknown type prefix in " + stLiteral);
                prefixType = named;
                stText = stText.Substring(nHash + 1);
            }
            bool bNegative = stText.StartsWith("-");
            if (bNegative || stText.StartsWith("+"))
                stText = stText.Substring(1);
            int nRadix = 10;
            nHash = stText.IndexOf('#');
            if (nHash > 0)
            {
                nRadix = int.Parse(stText.Substring(0, nHash), CultureInfo.InvariantCulture);
                if (nRadix != 2 && nRadix != 8 && nRadix != 16)
                    throw new FormatException("Unknown radix in " + stLiteral);
                stText = stText.Substring(nHash + 1);
            }
            if (stText.Length == 0)
                throw new FormatException("No digits in " + stLiteral);
            ulong ulMagnitude = nRadix == 10 ? ulong.Parse(stText, NumberStyles.None, CultureInfo.InvariantCulture) : Convert.ToUInt64(stText, nRadix);

            if (bNegative)
            {
                if (ulMagnitude > (ulong)long.MaxValue + 1)
                    throw new FormatException("Out of range: " + stLiteral);
                long l = ulMagnitude == (ulong)long.MaxValue + 1 ? long.MinValue : -(long)ulMagnitude;
                value = l;
                typeClass = prefixType ?? (l >= int.MinValue ? TypeClass.DINT : TypeClass.LINT);
            }
            else if (ulMagnitude <= long.MaxValue)
            {
                // A literal with an unsigned type prefix (UDINT#5) is an unsigned value.
                value = prefixType.HasValue && TypeNames.IntegerBits(prefixType.Value) > 0 && !TypeNames.IsSigned(prefixType.Value) ? (object)ulMagnitude : (long)ulMagnitude;
                typeClass = prefixType ?? (ulMagnitude <= int.MaxValue ? TypeClass.DINT : TypeClass.LINT);
            }
            else
            {
                value = ulMagnitude;
                typeClass = prefixType ?? TypeClass.ULINT;
            }
        }

        public void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass)
        {
            if (stLiteral == null)
                throw new ArgumentNullException("stLiteral");
            string stText = stLiteral.Trim();
            double d;
            if (stText.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || stText.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
            {
                value = GetBoolean(stText);
                typeClass = TypeClass.BOOL;
            }
            else if (stText.Length >= 2 && stText[0] == '\'' && stText[stText.Length - 1] == '\'')
            {
                value = stText.Substring(1, stText.Length - 2);
                typeClass = TypeClass.STRING;
            }
            else if ((stText.Contains(".") || stText.IndexOfAny(new[] { 'e', 'E' }) > 0) && stText.IndexOf('#') < 0
                && double.TryParse(stText.Replace("_", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                value = d;
                typeClass = TypeClass.LREAL;
            }
            else
                GetInteger(stText, out value, out typeClass);
        }

        /// <summary>A real literal: an optional type prefix (REAL#, LREAL#), a sign, digits with a decimal point and/or an exponent.</summary>
        public void GetReal(string stLiteral, out object value, out TypeClass typeClass)
        {
            if (stLiteral == null)
                throw new ArgumentNullException("stLiteral");
            string stText = stLiteral.Trim().Replace("_", "");
            typeClass = TypeClass.LREAL;
            int nHash = stText.IndexOf('#');
            if (nHash > 0)
            {
                TypeClass named;
                if (!Enum.TryParse(stText.Substring(0, nHash), true, out named) || (named != TypeClass.REAL && named != TypeClass.LREAL))
                    throw new FormatException("Unknown type prefix in " + stLiteral);
                typeClass = named;
                stText = stText.Substring(nHash + 1);
            }
            double d;
            if (stText.Length == 0 || !double.TryParse(stText, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw new FormatException("No real literal: " + stLiteral);
            value = typeClass == TypeClass.REAL ? (object)(float)d : d;
        }

        /// <summary>
        /// Reads T#, TIME#, LT# or LTIME# with numbers of days (d), hours (h), minutes (m), seconds (s), milliseconds
        /// (ms), microseconds (us) and nanoseconds (ns), in this order, each once; the last may have a fraction, an
        /// optional '-' after the '#' makes the duration negative.
        /// </summary>
        public TimeSpan GetDuration(string stLiteral)
        {
            string stText = (stLiteral ?? "").Trim().Replace("_", "");
            int nHash = stText.IndexOf('#');
            string stPrefix = nHash < 0 ? null : stText.Substring(0, nHash).ToUpperInvariant();
            if (stPrefix != "T" && stPrefix != "TIME" && stPrefix != "LT" && stPrefix != "LTIME")
                throw new FormatException("No time literal: " + stLiteral);
            stText = stText.Substring(nHash + 1).ToLowerInvariant();
            bool bNegative = stText.StartsWith("-");
            if (bNegative)
                stText = stText.Substring(1);
            string[] units = { "d", "h", "ms", "m", "s", "us", "ns" };
            double[] ticksPerUnit = { TimeSpan.TicksPerDay, TimeSpan.TicksPerHour, TimeSpan.TicksPerMillisecond, TimeSpan.TicksPerMinute, TimeSpan.TicksPerSecond, 10, 0.01 };
            int[] order = { 0, 1, 3, 4, 2, 5, 6 };
            double ticks = 0;
            int nLastOrder = -1, nPos = 0;
            while (nPos < stText.Length)
            {
                int nStart = nPos;
                while (nPos < stText.Length && (char.IsDigit(stText[nPos]) || stText[nPos] == '.'))
                    nPos++;
                double number;
                if (nPos == nStart || !double.TryParse(stText.Substring(nStart, nPos - nStart), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    throw new FormatException("No time literal: " + stLiteral);
                int nUnit = -1;
                for (int i = 0; i < units.Length && nUnit < 0; i++)
                    if (string.CompareOrdinal(stText, nPos, units[i], 0, units[i].Length) == 0)
                        nUnit = i;
                if (nUnit < 0 || order[nUnit] <= nLastOrder)
                    throw new FormatException("No time literal: " + stLiteral);
                nLastOrder = order[nUnit];
                ticks += number * ticksPerUnit[nUnit];
                nPos += units[nUnit].Length;
            }
            if (nLastOrder < 0)
                throw new FormatException("No time literal: " + stLiteral);
            TimeSpan duration = TimeSpan.FromTicks((long)Math.Round(ticks));
            return bNegative ? duration.Negate() : duration;
        }

        public bool GetBoolean(string stLiteral)
        {
            string stText = (stLiteral ?? "").Trim();
            if (stText.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                return true;
            if (stText.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                return false;
            throw new FormatException("No boolean literal: " + stLiteral);
        }

        /// <summary>The text of a single-byte string literal: the quotes removed and the $-escapes ($$, $', $L, $N, $P, $R, $T, $hh) resolved.</summary>
        public string GetSingleByteString(string stLiteral)
        {
            if (stLiteral == null || stLiteral.Length < 2 || stLiteral[0] != '\'' || stLiteral[stLiteral.Length - 1] != '\'')
                return stLiteral;
            string inner = stLiteral.Substring(1, stLiteral.Length - 2);
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < inner.Length; i++)
            {
                char c = inner[i];
                if (c != '$' || i + 1 >= inner.Length)
                {
                    sb.Append(c);
                    continue;
                }
                char e = inner[++i];
                switch (char.ToUpperInvariant(e))
                {
                    case 'L': case 'N': sb.Append('\n'); break;
                    case 'P': sb.Append('\f'); break;
                    case 'R': sb.Append('\r'); break;
                    case 'T': sb.Append('\t'); break;
                    default:
                        if (i + 1 < inner.Length && System.Uri.IsHexDigit(e) && System.Uri.IsHexDigit(inner[i + 1]))
                        {
                            sb.Append((char)System.Convert.ToByte(inner.Substring(i, 2), 16));
                            i++;
                        }
                        else
                            sb.Append(e);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
