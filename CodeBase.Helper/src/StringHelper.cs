// Missing vendor code (CodeBase.Helper), written for this build with only the member that 213's object-modification guard
// uses; not the vendor's own file. Compiled into 013_CodeBase.
using System;

namespace CodeBase.Helper
{
    /// <summary>Helpers over strings.</summary>
    public static class StringHelper
    {
        /// <summary>The string comparer that compares as the comparison does.</summary>
        public static StringComparer ToComparer(StringComparison comparison)
        {
            switch (comparison)
            {
                case StringComparison.CurrentCulture: return StringComparer.CurrentCulture;
                case StringComparison.CurrentCultureIgnoreCase: return StringComparer.CurrentCultureIgnoreCase;
                case StringComparison.InvariantCulture: return StringComparer.InvariantCulture;
                case StringComparison.InvariantCultureIgnoreCase: return StringComparer.InvariantCultureIgnoreCase;
                case StringComparison.Ordinal: return StringComparer.Ordinal;
                case StringComparison.OrdinalIgnoreCase: return StringComparer.OrdinalIgnoreCase;
                default: throw new ArgumentOutOfRangeException(nameof(comparison));
            }
        }
    }
}
