// Written for this build: part of 101's own code that was not shipped (a color that may be unset).
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A set color of a display option (a missing one is null); it converts to its color.</summary>
    public class INullableColor
    {
        public INullableColor(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        public static implicit operator Color(INullableColor nullableColor)
        {
            return nullableColor == null ? Color.Empty : nullableColor.Color;
        }

        public override bool Equals(object obj)
        {
            INullableColor other = obj as INullableColor;
            return other != null && other.Color.ToArgb() == Color.ToArgb();
        }

        public override int GetHashCode()
        {
            return Color.ToArgb();
        }

        public override string ToString()
        {
            return Color.Name;
        }
    }
}
