// Written for this build: part of 116's own code that was not shipped: the renderer of the font cell of the display options.
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer
{
    /// <summary>Shows the font's name and size in its color.</summary>
    internal sealed class ColoredFontViewRenderer : ColumnWidthPreservingTreeTableRenderer
    {
        internal ColoredFontViewRenderer(bool bOption)
            : base(bOption)
        {
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ColorFont colorFont = node == null || nColumnIndex >= node.CellValues.Count ? null : node.CellValues[nColumnIndex] as ColorFont;
            return colorFont == null ? base.GetForeColorBrush(node, nColumnIndex) : new SolidBrush(colorFont.Color);
        }
    }
}
