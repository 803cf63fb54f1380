// Written for this build: the layout settings of the project documentation (the part is a fragment of the print engine plug-in).
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>Heading fonts by level, the table of contents' font and depth, and whether each object starts a page.</summary>
    [TypeGuid("{5C8E2F14-7A39-4B60-9D21-E3F4A6B7C802}")]
    [StorageVersion("3.3.0.0")]
    public class DocumentSettings : GenericObject2, IDocumentSettings
    {
        const int HEADING_LEVELS = 4;

        [DefaultSerialization("HeadingFonts")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private SerializableFont[] _headingFonts = new SerializableFont[HEADING_LEVELS];

        [DefaultSerialization("TocFont")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private SerializableFont _tocFont;

        [DefaultSerialization("TocLevels")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private int _nTocLevels = 3;

        [DefaultSerialization("OnePagePerObject")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private bool _bOnePagePerObject;

        /// <summary>The font of headings of the level: 16, 14, 12 and 11 points bold by default, the last for deeper levels.</summary>
        public Font GetHeadingFont(int nLevel)
        {
            int i = System.Math.Max(0, System.Math.Min(nLevel, HEADING_LEVELS - 1));
            if (_headingFonts[i] != null)
                return _headingFonts[i].Font;
            float[] sizes = { 16f, 14f, 12f, 11f };
            return new Font(FontFamily.GenericSansSerif, sizes[i], FontStyle.Bold);
        }

        public void SetHeadingFont(int nLevel, Font font)
        {
            _headingFonts[System.Math.Max(0, System.Math.Min(nLevel, HEADING_LEVELS - 1))] = font == null ? null : new SerializableFont(font);
        }

        public Font TocFont
        {
            get { return _tocFont != null ? _tocFont.Font : new Font(FontFamily.GenericSansSerif, 10f); }
            set { _tocFont = value == null ? null : new SerializableFont(value); }
        }

        public int TocLevels
        {
            get { return _nTocLevels; }
            set { _nTocLevels = value; }
        }

        public bool OnePagePerObject
        {
            get { return _bOnePagePerObject; }
            set { _bOnePagePerObject = value; }
        }
    }
}
