// Written for this build (the family's missing code, namespace PelreLin.FenlaRex.CommonUtilities.Utility): a shallow copy
// of a list, as 034's network name handler calls it.
using System.Collections.Generic;

namespace PelreLin.FenlaRex.CommonUtilities.Utility
{
    public static class ListCopies
    {
        /// <summary>A new list with the same items, in the same order.</summary>
        public static List<T> Copy<T>(this List<T> list)
        {
            return list == null ? null : new List<T>(list);
        }
    }
}
