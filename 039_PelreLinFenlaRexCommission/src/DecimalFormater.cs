/*
 * Rounds value to decimalPlace digits, skipping rounding when that is negative, and formats it as
 * F with the current UI culture; e.g. 2.25 at one place rounds to even, giving 2.2.
 */
using System;
using System.Globalization;

namespace PelreLin.FenlaRex.Commission
{
    internal static class DecimalFormater
    {
        public static string Format(double value, int decimalPlace)
        {
            if (decimalPlace >= 0)
            {
                value = Math.Round(value, decimalPlace);
            }

            return value.ToString(string.Format("F{0}", decimalPlace), CultureInfo.CurrentUICulture);
        }
    }
}
