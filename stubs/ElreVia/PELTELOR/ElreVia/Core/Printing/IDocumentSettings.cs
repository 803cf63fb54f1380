// Stand-in of the host (IDE core) type IDocumentSettings: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>How the project documentation is laid out: headings, table of contents, pages per object.</summary>
    public interface IDocumentSettings
    {
        /// <summary>The font of headings of the level (0 the top level).</summary>
        Font GetHeadingFont(int nLevel);

        void SetHeadingFont(int nLevel, Font font);

        Font TocFont { get; set; }

        /// <summary>How many heading levels the table of contents lists.</summary>
        int TocLevels { get; set; }

        bool OnePagePerObject { get; set; }
    }
}
