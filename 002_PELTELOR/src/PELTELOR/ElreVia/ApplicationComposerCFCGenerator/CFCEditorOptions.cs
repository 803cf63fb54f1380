/*
 * Persists the CFC editor's font name and size as per-user options in one fixed sub key. When no
 * value of the expected type is stored, reading falls back to the generic sans-serif family name
 * and 8.25.
 */
using PELTELOR.ElreVia.Core.Options;
using System.Drawing;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    public static class CFCEditorOptions
    {
        private static readonly string FONT = "Font";
        private static readonly string FONT_SIZE = "FontSize";
        /// <summary>
        /// Fixed sub key under the current-user root that holds both options.
        /// </summary>
        private static readonly string SUB_KEY = "{43AE06BC-C226-4d9e-B428-430794D7E20E}";

        public static string Font
        {
            get
            {
                // The type check means a stored value that is not a string is treated like a
                // missing one, and the default family name is returned.
                if (OptionKey.HasValue(FONT, typeof(string)))
                    return (string)OptionKey[FONT];
                else
                    return FontFamily.GenericSansSerif.Name;
            }
            set
            {
                OptionKey[FONT] = value;
            }
        }

        public static float FontSize
        {
            get
            {
                // A stored value that is not a float falls back to 8.25 instead of failing in the
                // cast.
                if (OptionKey.HasValue(FONT_SIZE, typeof(float)))
                    return (float) OptionKey[FONT_SIZE];
                else
                    return 8.25f;
            }
            set
            {
                OptionKey[FONT_SIZE] = value;
            }
        }

        /// <summary>
        /// Nothing is cached: each read fetches the current-user root from the option storage and
        /// asks it for the sub key again.
        /// </summary>
        public static IOptionKey OptionKey
        {
            get
            {
                IOptionKey root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CURRENT_USER);
                return root.CreateSubKey(SUB_KEY);
            }
        }
    }
}
