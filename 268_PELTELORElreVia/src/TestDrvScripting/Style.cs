namespace PELTELOR.ElreVia.TestDrvScripting
{
    /// <summary>
    /// Styles for background colors/fore colors etc.
    /// </summary>
    internal class Style
    {
        /// <summary>
        /// Style indices passed to the token handler; each value must match the colour scheme entry
        /// the editor uses for it.
        /// </summary>
        internal static byte DEFAULT = 0;

        internal static byte COMMENT = 1;

        internal static byte STRING = 2;

        internal static byte KEYWORD = 3;

        internal static byte FUNCTION = 4;
    }
}
