using PELTELOR.ElreVia.Core.Options;
using System.Drawing;

namespace PELTELOR.ElreVia.TestDrvScripting
{
    /// <summary>
    /// This static class provides static properties to get 
    /// the options for the TextEditor configuration.
    /// </summary>
    internal static class TextEditorOptions
    {
        #region Options Constants
        /// <summary>
        /// Guid for the sub key where the options are stored
        /// </summary>
        private const string SUB_KEY = ("{E364D5B6-081C-495e-B183-7B798ACF5144}");

        #endregion Options Constants

        #region OptionKeyProperty
        /// <summary>
        /// The root key and location for stroing settins, will be created if it does not exists.
        /// </summary>
        private static IOptionKey OptionKey
        {
            // Fetched on every property read, and CreateSubKey adds the sub key when it does not
            // exist yet.
            get
            { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Application).CreateSubKey(SUB_KEY); }
        }
        #endregion OptionKeyProperty

        #region GetProperty
        /// <summary>
        /// Option Get for the TextEditor Font
        /// </summary>
        private const string FONT = "Font";
        internal static string Font
        {
            get
            {
                // The type check means a value stored under another type is ignored, and the
                // default is returned.
                if (OptionKey.HasValue(FONT, typeof(string)))
                    return (string)OptionKey[FONT];

                // Falls back to the system's generic monospace family name when no font is stored.
                return FontFamily.GenericMonospace.Name;
            }
        }

        /// <summary>
        /// Option Get for the TextEditor FontSize
        /// </summary>
        private const string FONT_SIZE = "FontSize";
        internal static float FontSize
        {
            get
            {
                // Only a stored float counts; a value of another numeric type falls back to 9
                // points.
                if (OptionKey.HasValue(FONT_SIZE, typeof(float)))
                    return (float)OptionKey[FONT_SIZE];

                return 9.0f;
            }
        }
        #endregion
    }
}
