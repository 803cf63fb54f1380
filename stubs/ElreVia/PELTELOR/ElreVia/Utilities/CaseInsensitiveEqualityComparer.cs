// Stand-in of the host (IDE core) type CaseInsensitiveEqualityComparer: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Compares strings without regard to case (invariant culture).</summary>
    public class CaseInsensitiveEqualityComparer : IEqualityComparer<string>
    {
        public static readonly CaseInsensitiveEqualityComparer Singleton = new CaseInsensitiveEqualityComparer();

        public bool Equals(string x, string y)
        {
            return StringComparer.InvariantCultureIgnoreCase.Equals(x, y);
        }

        public int GetHashCode(string st)
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(st);
        }
    }
}
