/*
 * Numeric style codes that PythonTokenMarker passes to the token handler to colour strings,
 * comments, keywords and plain text.
 */
namespace PELTELOR.ElreVia.TestDriverScripting {
    internal class Style {

        #region methods

        public Style() { }

        #endregion methods

        #region members

        internal static byte DEFAULT = 0;
        internal static byte COMMENT = 1;
        internal static byte STRING = 2;
        internal static byte KEYWORD = 3;
        internal static byte FUNCTION = 4;

        #endregion members

    }
}
