// Missing vendor code (ALDARIO.Utilities.BaseTypeExtensions), written for part 107: string extensions.
using System;

namespace ALDARIO.Utilities.BaseTypeExtensions
{
    public static class StringExtensions
    {
        /// <summary>Whether <paramref name="value"/> occurs in the text, compared as <paramref name="comparison"/> says.</summary>
        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            return text.IndexOf(value, comparison) >= 0;
        }
    }
}
