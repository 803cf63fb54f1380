/*
 * Stores a Font as family name, point size and style text so it can be persisted and cloned. The
 * Font property builds a new Font from those three values on each read.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PrintEngine
{
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{81C014D0-E6DE-4ec4-8D9C-D3CA981FB34F}")]
    public class SerializableFont : GenericObject2
    {
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Font")]
        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        private string _stFont;

        [DefaultSerialization("Size")]
        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        [StorageVersion("3.3.0.0")]
        private float _fSize;

        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Style")]
        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        private string _stStyle;

        public SerializableFont() { }
        public SerializableFont(Font font)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }
            _stFont = font.Name;
            // Size is kept in points, matching the Font constructor below, which defaults to
            // GraphicsUnit.Point, so a 12pt font comes back as 12pt.
            _fSize = font.SizeInPoints;
            // Combined flags become comma-separated text, e.g. Bold | Italic gives "Bold, Italic".
            _stStyle = font.Style.ToString();
        }

        public Font Font
        {
            get
            {
                FontStyle fontStyle = FontStyle.Regular;
                try
                {
                    // Parse accepts the comma-separated form case-insensitively, so "bold, italic"
                    // restores both flags; null or unknown text throws and leaves Regular in
                    // place.
                    fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), _stStyle, true);
                }
                catch { }
                return new Font(_stFont, _fSize, fontStyle);
            }
        }
    }
}
