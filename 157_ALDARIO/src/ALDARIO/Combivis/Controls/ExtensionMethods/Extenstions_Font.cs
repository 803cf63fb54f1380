using System.Drawing;
using System.Linq;

namespace ALDARIO.Combivis.Controls.ExtensionMethods
{
    /// <summary>
    /// Every method here returns a new Font and leaves the source unchanged. Font is IDisposable,
    /// so the caller owns each result and should dispose it.
    /// </summary>
    public static class Extenstions_Font
    {

        /// <summary>
        /// Gets the font with the style.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <returns>The new font with the style.</returns>
        public static Font GetFontWithStyle(this Font font, System.Drawing.FontStyle fontStyle)
        {
            // Reassigning the parameter only changes the local reference; the caller's font stays
            // as it was.
            font = new Font(font, fontStyle);

            return font;
        }

        /// <summary>
        /// Gets the font with an additional font style.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <returns>The new font with the style.</returns>
        public static Font GetFontWithAdditionalStyle(this Font font, System.Drawing.FontStyle fontStyle)
        {
            // OR keeps the existing styles, so an Italic font asked for Bold becomes Bold and
            // Italic. Asking for a style that is already set still returns a new copy.
            Font newFont = GetFontWithStyle(font, font.Style | fontStyle);
            return newFont;
        }

        /// <summary>
        /// Gets the bold font this the specified font.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns>The bold font.</returns>
        public static Font GetBoldFont(this Font font)
        {
            return font.GetFontWithAdditionalStyle(FontStyle.Bold);
        }

        /// <summary>
        /// Gets the italic font from the specified font.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns>The italic font.</returns>
        public static Font GetItalicFont(this Font font)
        {
            return font.GetFontWithAdditionalStyle(FontStyle.Italic);
        }

        /// <summary>
        /// Gets the underlined font from the specified font.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns>The underlined font.</returns>
        public static Font GetUnderlinedFont(this Font font)
        {
            return font.GetFontWithAdditionalStyle(FontStyle.Underline);
        }

        /// <summary>
        /// Gets the striked through font from the specified font.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns>The striked through font</returns>
        public static Font GetStrikeoutFont(this Font font)
        {
            return font.GetFontWithAdditionalStyle(FontStyle.Strikeout);
        }

        /// <summary>
        /// Gets the regular font of the specified font. Removes all other styles.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns>The regular font</returns>
        public static Font GetRegularFont(this Font font)
        {
            // Regular is the zero flag, so this replaces every style instead of adding to it.
            return font.GetFontWithStyle(FontStyle.Regular);
        }

        /// <summary>
        /// Gets the font with the specified size.
        /// </summary>
        /// <param name="font">The font with the prefered font family and style.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <returns>The font with the specified size.</returns>
        public static Font GetFontWithSize(this Font font, float fontSize)
        {
            // This constructor takes the size in points, so the family and style carry over but
            // not the source font's unit.
            return new Font(font.FontFamily, fontSize, font.Style);
        }
    }
}
