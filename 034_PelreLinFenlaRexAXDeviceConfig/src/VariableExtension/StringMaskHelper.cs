using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    /// <summary>
    /// Mask the string to fit ELREVIA CSV format.
    /// </summary>
    static class StringMaskHelper
    {
        /// <summary>
        /// A dictionary contains affected character sets and their escaped characters.
        /// The value should count one below which in VS character's behavior.
        /// e.g. In C#, <code>'\t'</code> denotes one character while the value
        /// denotes 2 characters and cannot use '\t' to compare!!!
        /// </summary>
        private static Dictionary<string, string> s_dictMaskedStrings;

        /// <summary>
        /// Initializes static members of the <see cref="StringMaskHelper"/> class
        /// </summary>
        static StringMaskHelper()
        {
            s_dictMaskedStrings = new()
            {
                // 
                // form feed
                // 
                ["\f"] = "P",

                // 
                // horizontal tab
                // 
                ["\t"] = "T",

                // 
                // double quotation
                // 
                ["\""] = "\"",

                // 
                // single quotation
                // 
                ["'"] = "'"
            };
        }

        /// <summary>
        /// Mask given <paramref name="st"/> into string
        /// which can be able to be parsed in ELREVIA editors.
        /// </summary>
        /// <param name="st">The original given string to be masked.</param>
        /// <param name="bMaskLineBreaksToo">Should this masking process also handle
        /// line breaks? See notice if open this flag.</param>
        /// <returns>The masked string, if no need to mask, return original one.</returns>
        /// <remarks>Caution: There is a <b>tricky</b> point, do <b>not</b> open the
        /// flag to transform <b>Line Breaks</b> unless we have any chance to manipulant
        /// the <b>every param</b> that is <b>NOT</b> in the current process scoping.
        /// If we directly mask all the line breaks, it <b>WILL</b> force the other
        /// import/export methods import or export the flags that should not happen!!!</remarks>
        public static string MaskString(string st, bool bMaskLineBreaksToo)
        {
            if (string.IsNullOrEmpty(st))
            {
                return st;
            }

            // '\0' means "no enclosing quote found", so a string that really starts with NUL would
            // be treated as unquoted.
            char chStrMarker = '\0';
            if ((st.StartsWith("'", System.StringComparison.Ordinal)
                && st.EndsWith("'", System.StringComparison.Ordinal))
                || (st.StartsWith("\"", System.StringComparison.Ordinal)
                && st.EndsWith("\"", System.StringComparison.Ordinal)))
            {
                chStrMarker = st[0];
                // A single quote character alone matches both StartsWith and EndsWith. It keeps
                // its marker without being stripped, so "'" ends up as "'$''" once the outer
                // quotes are put back.
                if (1 < st.Length)
                {
                    st = st.Substring(1, st.Length - 2);
                }
            }

            // Dollar signs must be doubled before the table replacements run. Otherwise the '$'
            // prefixes added below would themselves be doubled again.
            SafeReplaceMaskChars(ref st, bMaskLineBreaksToo);

            foreach (KeyValuePair<string, string> p in s_dictMaskedStrings)
            {
                // The dictionary's enumeration order sets the replacement order. Each key is one
                // character and no value produces another key, so the order does not change the
                // result. Example: a"b becomes a$"b.
                st = st.Replace(p.Key, '$' + p.Value);
            }

            if (chStrMarker != '\0')
            {
                // The outer quotes removed above are restored unescaped, so only inner quote
                // characters get a '$' prefix.
                st = chStrMarker.ToString(CultureInfo.CurrentCulture) + st +
                    chStrMarker.ToString(CultureInfo.CurrentCulture);
            }

            return st;
        }

        /// <summary>
        /// To safely replace the marker 'dollar sign'.
        /// </summary>
        /// <param name="st">The original input string need to be replaced.</param>
        /// <param name="bMaskLineBreaksToo">Should this masking process also handle
        /// line breaks? See notice if open this flag.</param>
        /// <remarks>Caution: There is a <b>tricky</b> point, do <b>not</b> open the
        /// flag to transform <b>Line Breaks</b> unless we have any chance to manipulant
        /// the <b>every param</b> that is <b>NOT</b> in the current process scoping.
        /// If we directly mask all the line breaks, it <b>WILL</b> force the other
        /// import/export methods import or export the flags that should not happen!!!</remarks>
        private static void SafeReplaceMaskChars(ref string st, bool bMaskLineBreaksToo)
        {
            // i is the index of the last '$' handled, and -1 means none yet. Each pass copies the
            // text between dollars, then emits "$$" or "$".
            StringBuilder sb = new(st.Length);
            int i = -1;
            while (true)
            {
                int j = st.IndexOf("$", i + 1, System.StringComparison.Ordinal);

                if (j < 0)
                {
                    break;
                }
                else
                {
                    sb.Append(st.Substring(i + 1, j - i - 1));
                    bool isNextCharNotSpecial = false;
                    if (st.Length > j + 1)
                    {
                        isNextCharNotSpecial = st[j + 1] != 'n' && st[j + 1] != 'N' && st[j + 1] != 'r' &&
                            st[j + 1] != 'R';
                    }

                    // A lone '$' is kept as-is only when it is followed by n, N, r or R and
                    // line-break masking is off, so existing $n/$r line-break escapes survive.
                    // Example: "a$nb" stays "a$nb" with the flag off and becomes "a$$nb" with it
                    // on. A trailing '$' always doubles.
                    if (j == st.Length - 1 || bMaskLineBreaksToo || isNextCharNotSpecial)
                    {
                        sb.Append("$$");
                    }
                    else
                    {
                        sb.Append("$");
                    }

                    i = j;
                }
            }

            // The text after the last '$' is copied, or the whole string when there was no '$'.
            sb.Append(st.Substring(i + 1));
            st = sb.ToString();
        }
    }
}
