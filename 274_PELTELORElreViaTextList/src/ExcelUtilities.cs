/*
 * Removes spreadsheet-style quoting from cell text: a value wrapped in double quotes loses the
 * outer pair, and each doubled quote inside becomes one.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TextList
{
    internal static class ExcelUtilities
    {
        public static bool IsMasked(string st)
        {
            // Two characters or fewer never count as masked, so an empty quoted pair stays as it
            // is.
            if (st == null || st.Length <= 2)
                return false;

            return st.StartsWith("\"") && st.EndsWith("\"");
        }

        /// <summary>
        /// Expects a masked string; for example "a""b" becomes a"b.
        /// </summary>
        public static string UnMask(string st)
        {
            System.Diagnostics.Debug.Assert(st != null);
            //remove first quot char
            st = st.Remove(0, 1);
            //remove last quot char
            st = st.Remove(st.Length - 1, 1);
            //clean up double quot strings
            st = st.Replace("\"\"", "\"");
            return st;
        }

        public static string UnMaskIfNecessary(string st)
        {
            if (string.IsNullOrEmpty(st))
                return st;

            if (IsMasked(st))
                return UnMask(st);

            return st;
        }
    }
}
