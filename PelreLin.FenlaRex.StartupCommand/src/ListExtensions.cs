// Written for this build: the family's list helper (not shipped) that 067's command checks call on an IList.
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal static class ListExtensions
    {
        /// <summary>The index of the first item that matches, or -1.</summary>
        public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
        {
            for (int i = 0; i < list.Count; i++)
                if (match(list[i]))
                    return i;
            return -1;
        }
    }
}
