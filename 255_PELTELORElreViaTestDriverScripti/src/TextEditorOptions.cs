/*
 * Reads the script editor's font settings from the user option storage under a fixed sub key. If
 * no value of the expected type is stored, the properties fall back to defaults.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverScripting {
    internal static class TextEditorOptions {

        #region members

        #region properties

        /// <summary>
        /// Each read calls CreateSubKey again, so the sub key is opened, or created when absent, on
        /// every access rather than cached.
        /// </summary>
        private static IOptionKey OptionKey {
            get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }

        #endregion properties

        #endregion members

        #region constants

        private const string SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";
        private const string FONT = "Font";
        private const string FONT_SIZE = "FontSize";

        #endregion constants

        #region properties

        internal static string Font {
            get {
                // The stored value is used only if HasValue reports it as a string; otherwise the
                // generic monospace family name is returned.
                if (OptionKey.HasValue(FONT, typeof(string)))
                    return (string)OptionKey[FONT];
                else
                    return System.Drawing.FontFamily.GenericMonospace.Name;
            }
        }

        internal static float FontSize {
            get {
                if (OptionKey.HasValue(FONT_SIZE, typeof(float)))
                    return (float)OptionKey[FONT_SIZE];
                // The default is 9 when no float value is stored.
                return 9;
            }
        }

        #endregion properties
    }
}
