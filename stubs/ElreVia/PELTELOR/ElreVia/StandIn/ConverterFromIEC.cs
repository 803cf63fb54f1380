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
                value = (long)ulMagnitude;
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

        public bool GetBoolean(string stLiteral)
        {
            string stText = (stLiteral ?? "").Trim();
            if (stText.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                return true;
            if (stText.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                return false;
            throw new FormatException("No boolean literal: " + stLiteral);
        }
    }
}
