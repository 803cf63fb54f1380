// Written for this build: part of 101's own code that was not shipped.
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>How an alarm of a class is shown in one state: font, colors, bitmap.</summary>
    public interface IDisplayOptions
    {
        /// <summary>Null: the display's font.</summary>
        string FontName { get; set; }

        /// <summary>In pixels.</summary>
        float FontSize { get; set; }

        FontStyleFlags Style { get; set; }

        Color FontColor { get; set; }

        INullableColor BackgroundColor { get; set; }

        /// <summary>The image of an image pool (qualified by the pool's name); null or empty when none.</summary>
        string BitmapID { get; set; }

        bool Transparent { get; set; }

        INullableColor TransparentColor { get; set; }
    }
}
