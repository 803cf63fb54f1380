/*
 * Parses cell text into numbers and 3-vectors regardless of the current culture. Vec drives a
 * small cursor-based scanner: each helper reads from st at idx and advances idx past what it
 * consumed, so the calls chain left to right over one string. Doubles use the invariant culture,
 * so a dot is the decimal separator whatever the locale.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    internal static class Parse
    {
        // small parser for reading in values independent of the current culture
        public static Double? IECDouble(string v)
        {
            double dv;
            bool b = double.TryParse(v.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out dv);
            // NaN and the infinities parse successfully but are rejected here, so callers get
            // either a finite value or null.
            return b && !Double.IsNaN(dv) && !Double.IsInfinity(dv) ? dv : (double?)null;
        }
        public static Vector3? Vec(string st)
        {
            int idx = 0;
            // The opening parenthesis must be the very first character; leading whitespace fails.
            if (!Const(st, ref idx, "("))
                return null;
            // For example, "(1, 2.5,3)" splits into "1", " 2.5" and "3", stopping at the closing
            // parenthesis; the spaces inside each piece are trimmed later by IECDouble.
            List<string> l3 = List(st, ref idx, ",", ")");
            // List collapses consecutive commas, so "(1,,3)" yields only two pieces and is
            // rejected; any text after ")" fails the EOS check.
            if (l3.Count != 3 || !Const(st, ref idx, ")") || !EOS(st, ref idx))
                return null;
            List<Double?> lv = new List<double?>(Fun.Map(IECDouble, l3));
            if (lv.Contains(null))
                return null;
            return new Vector3(lv[0].Value, lv[1].Value, lv[2].Value);
        }

        private static bool OneOf(Char c, string st)
        {
            for (int i = 0; i != st.Length; i++)
            {
                if (c == st[i])
                {
                    return true;
                }
            }
            return false;
        }

        delegate bool CharPredicate(Char c);

        private static string While(string st, ref int idx, CharPredicate pred)
        {
            System.Diagnostics.Trace.Assert(idx >= 0);
            if (idx >= st.Length) return "";
            StringBuilder sb = new StringBuilder();
            // Stops at the first character that fails the predicate, or at the end, leaving idx on
            // that character.
            while (idx != st.Length && pred(st[idx]))
            {
                sb.Append(st[idx]);
                idx++;
            }
            return sb.ToString();
        }

        public static string WhileNotOf(string st, ref int idx, string stDelims)
        { return While(st, ref idx, delegate(Char c) { return !OneOf(c, stDelims); }); }

        public static string WhileOf(string st, ref int idx, string stDelims)
        { return While(st, ref idx, delegate(Char c) { return OneOf(c, stDelims); }); }

        public static List<string> List(string st, ref int idx, string stDelims, string stTerm)
        {
            System.Diagnostics.Trace.Assert(idx >= 0);
            List<string> l = new List<string>();
            // Each round reads one element up to a delimiter or terminator, then skips any run of
            // delimiters. The loop ends at a terminator character or at the end of the string,
            // without consuming it.
            while (idx != st.Length && stTerm.IndexOf(st[idx]) == -1)
            {
                string stElem = WhileNotOf(st, ref idx, stDelims + stTerm);
                l.Add(stElem);
                WhileOf(st, ref idx, stDelims);
            }
            return l;
        }

        public static bool Const(string st, ref int idx, string stConst)
        {
            System.Diagnostics.Trace.Assert(idx >= 0);
            int i = 0;
            // idx advances with every matched character and is not reset on a mismatch.
            for (; idx != st.Length && i != stConst.Length; i++)
            {
                if (st[idx] != stConst[i]) return false;
                idx++;
            }
            // Running out of input before the whole constant has matched counts as failure.
            if (i != stConst.Length) return false;
            return true;
        }

        // at end of string
        public static bool EOS(string st, ref int idx)
        { return idx == st.Length; }
    }
}
