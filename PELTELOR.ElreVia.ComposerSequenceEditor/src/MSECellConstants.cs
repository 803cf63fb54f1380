// Written for this build: part of 004's own code that was not shipped (the sizes, colours and fonts the cells are drawn with).
using System.Drawing;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// What the cells are drawn with: the options of the sequence editor as they were at the last reload
    /// (<see cref="ReLoadCellConstants"/>, called when the editor builds its cells) and the editor's fixed colours.
    /// </summary>
    internal static class MSECellConstants
    {
        public static bool bShowReferences = true;
        public static bool bShowParameters = true;
        public static bool bShowIOMapping = true;
        public static bool bShowComment = true;
        public static bool bShowInstName = true;
        public static bool bShowOnlineWatchVars = true;

        public static int iTilesWidth = 120;
        public static int iTileVSpace = 20;

        public static Color ColorConnectionLine = Color.Black;
        public static Color ColorAConnectionLine = Color.Green;
        public static Color ColorBConnectionLine = Color.Red;
        public static Color ColorText = Color.Black;
        public static Color ColorParameter = Color.DarkBlue;
        public static Color ColorReference = Color.DarkGreen;
        public static Color ColorIOMapping = Color.DarkMagenta;
        public static Color ColorComment = Color.DimGray;

        public static readonly Color ColorFace = Color.FromArgb(255, 200, 215, 235);
        public static readonly Color ColorFore = Color.FromArgb(255, 60, 80, 110);
        public static readonly Color ColorShadow = Color.FromArgb(255, 150, 150, 150);
        public static readonly Color ColorHover = Color.FromArgb(60, 255, 255, 255);
        public static readonly Color ColorSelect = Color.FromArgb(80, 0, 90, 255);
        public static readonly Color ColorTextHover = Color.FromArgb(70, 255, 255, 160);
        public static readonly Color ColorOnlineActive = Color.FromArgb(110, 0, 200, 0);
        public static readonly Color ColorOnlineBreakpoint = Color.FromArgb(255, 220, 0, 0);
        public static readonly Color ColorOnlineBreakpointActive = Color.FromArgb(110, 255, 0, 0);

        public static Font FontText = SystemFonts.DefaultFont;
        public static Font FontComment = new Font(SystemFonts.DefaultFont, FontStyle.Italic);
        public static Font FontParameter = SystemFonts.DefaultFont;
        public static Font FontReference = SystemFonts.DefaultFont;
        public static Font FontIOMapping = SystemFonts.DefaultFont;
        public static Font FontVerticalText = SystemFonts.DefaultFont;

        /// <summary>Takes the options of the sequence editor as they are now.</summary>
        public static void ReLoadCellConstants()
        {
            bShowReferences = MSEConstantOptions.ShowReferences;
            bShowParameters = MSEConstantOptions.ShowParameters;
            bShowIOMapping = MSEConstantOptions.ShowIOMapping;
            bShowComment = MSEConstantOptions.ShowComment;
            bShowInstName = MSEConstantOptions.ShowInstanceName;
            bShowOnlineWatchVars = MSEConstantOptions.ShowOnlineWatchVars;
            iTilesWidth = MSEConstantOptions.TileWidth;
            iTileVSpace = MSEConstantOptions.TileVSpace;
            ColorConnectionLine = MSEConstantOptions.ColorConnectionLine;
            ColorAConnectionLine = MSEConstantOptions.ColorAConnectionLine;
            ColorBConnectionLine = MSEConstantOptions.ColorBConnectionLine;
            ColorText = MSEConstantOptions.ColorText;
            ColorParameter = MSEConstantOptions.ColorParameter;
            ColorReference = MSEConstantOptions.ColorReference;
            ColorIOMapping = MSEConstantOptions.ColorIOMapping;
            FontText = MSEConstantOptions.FontText;
            FontComment = MSEConstantOptions.FontComment;
            FontParameter = FontText;
            FontReference = FontText;
            FontIOMapping = FontText;
            FontVerticalText = FontText;
        }

        /// <summary>The fonts are the options' or the system's: nothing of the editor's own is held, so nothing is released.</summary>
        public static void Dispose(bool disposing)
        {
        }
    }
}
