// Written for this build: part of 116's own code that was not shipped: a font with its color (the font cell of the display options).
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    internal sealed class ColorFont
    {
        internal ColorFont(Color color, Font font)
        {
            Color = color;
            Font = font;
        }

        internal Color Color { get; }

        /// <summary>Null: the display's font.</summary>
        internal Font Font { get; }

        public override string ToString()
        {
            return Font == null ? Color.Name : string.Format("{0}, {1}pt, {2}", Font.Name, Font.SizeInPoints, Color.Name);
        }
    }
}
