// Written for this build: part of 101's own code that was not shipped (the display options of an alarm state).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{E4A19C07-2D6B-4F38-9B51-06C8D7E2F3A9}")]
    public class DisplayOptions : GenericObject2, IDisplayOptions, ICloneable
    {
        public string FontName { get; set; }

        public float FontSize { get; set; }

        public FontStyleFlags Style { get; set; }

        public Color FontColor { get; set; } = Color.Black;

        public INullableColor BackgroundColor { get; set; }

        public string BitmapID { get; set; }

        public bool Transparent { get; set; }

        public INullableColor TransparentColor { get; set; }

        // the stored forms of the values the archive has no type for
        [DefaultSerialization("FontName")]
        string StoredFontName { get { return FontName; } set { FontName = value; } }

        [DefaultSerialization("FontSize")]
        double StoredFontSize { get { return FontSize; } set { FontSize = (float)value; } }

        [DefaultSerialization("Style")]
        int StoredStyle { get { return (int)Style; } set { Style = (FontStyleFlags)value; } }

        [DefaultSerialization("FontColor")]
        int StoredFontColor { get { return FontColor.ToArgb(); } set { FontColor = Color.FromArgb(value); } }

        [DefaultSerialization("BackgroundColor")]
        long StoredBackgroundColor { get { return ToStored(BackgroundColor); } set { BackgroundColor = FromStored(value); } }

        [DefaultSerialization("BitmapID")]
        string StoredBitmapID { get { return BitmapID; } set { BitmapID = value; } }

        [DefaultSerialization("Transparent")]
        bool StoredTransparent { get { return Transparent; } set { Transparent = value; } }

        [DefaultSerialization("TransparentColor")]
        long StoredTransparentColor { get { return ToStored(TransparentColor); } set { TransparentColor = FromStored(value); } }

        /// <summary>-1 for no color, else the color's 32 bits.</summary>
        static long ToStored(INullableColor color)
        {
            return color == null ? -1L : (long)(uint)color.Color.ToArgb();
        }

        static INullableColor FromStored(long value)
        {
            return value < 0 ? null : new INullableColor(Color.FromArgb((int)(uint)value));
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
