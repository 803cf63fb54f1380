// Missing code of part 264 (not shipped with it), written for this build with only the members its callers use.
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia
{
    /// <summary>Wildcard matching of message texts and keys.</summary>
    internal static class MessageHelper
    {
        /// <summary>True if the whole text matches the filter, where '*' stands for any text and '?' for one character; case is ignored.</summary>
        internal static bool MatchWildCards(string stNameFilter, string stCompare)
        {
            if (stCompare == null)
                return false;
            string stPattern = "^" + Regex.Escape(stNameFilter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(stCompare, stPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
