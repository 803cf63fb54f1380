using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using NetExtensions;

namespace Utility
{
    /// <summary>
    /// This class is for all string manipulation and string management utilities.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public static class StringUtil
    {
        /// <summary>
        /// Format the string.
        /// </summary>
        public static string FormatStr(this string format, params object[] args)
        {
            // The invariant culture keeps numbers and dates identical on every machine, so output
            // does not change with the user's regional settings.
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Format the string, select the correct format by <paramref name="count"/>.
        /// </summary>
        /// <param name="formatZero">The format used when count is 0.</param>
        /// <param name="formatOne">The format used when count is 1.</param>
        /// <param name="formatOther">The format used when count is other (that's not 0 or 1).</param>
        /// <param name="count">The first format argument.</param>
        /// <param name="extraArgs">The rest of the format arguments.</param>
        public static string FormatStr(string formatZero, string formatOne, string formatOther, int count,
          params object[] extraArgs)
        {
            // Delegates with the invariant culture, so this overload never picks up the current
            // thread's culture.
            return FormatStr(CultureInfo.InvariantCulture, formatZero, formatOne, formatOther, count, extraArgs);
        }

        /// <summary>
        /// Format the string, select the correct format by <paramref name="count"/>.
        /// </summary>
        /// <param name="formatProvider">The format provider.</param>
        /// <param name="formatZero">The format used when count is 0.</param>
        /// <param name="formatOne">The format used when count is 1.</param>
        /// <param name="formatOther">The format used when count is other (that's not 0 or 1).</param>
        /// <param name="count">The first format argument.</param>
        /// <param name="extraArgs">The rest of the format arguments.</param>
        public static string FormatStr(IFormatProvider formatProvider, string formatZero, string formatOne,
          string formatOther, int count, params object[] extraArgs)
        {
            string SelectFormat()
            {
                switch (count)
                {
                    // A null zero-format falls back to the plural form, so "0 items" works without
                    // a separate zero string; formatOne and formatOther are only checked when
                    // selected.
                    case 0: return formatZero ?? GetOther();
                    case 1: return GetOne();
                    // Negative counts also land here, so -1 uses formatOther.
                    default: return GetOther();
                }
            }

            string GetOne()
            {
                return Contracts.RequireArgNotNull(formatOne, nameof(formatOne));
            }

            string GetOther()
            {
                return Contracts.RequireArgNotNull(formatOther, nameof(formatOther));
            }

            var format = SelectFormat();
            // A caller passing an explicit null array is treated like passing no extra arguments.
            extraArgs = extraArgs ?? Array.Empty<object>();
            var args = new object[extraArgs.Length + 1];
            // The count always becomes {0}; extra arguments shift to {1} and up. For example,
            // count 3 with extraArgs ["x"] gives args [3, "x"].
            args[0] = count;
            Array.Copy(extraArgs, 0, args, 1, extraArgs.Length);
            return string.Format(formatProvider, format, args);
        }
    }
}
